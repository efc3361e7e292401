/*
 * Shows the marker objects that fit the level's state and pops the whole object linearly from zero
 * to full scale over animTime. The pop runs only when the state changes to a non-locked one;
 * repeating a state or locking just snaps back to full scale.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A level on the map: locked, open, completed or selected, each shown by its objects; a level
/// whose look changes pops up from zero scale.
/// </summary>
public class LevelUnlockAnimScript : MonoBehaviour
{
	public GameObject lockedObject;
	public GameObject completedObject;
	public GameObject selectedObject;
	public GameObject songObject;
	public float animTime = 0.3f;

	private enum State { None, Locked, Open, Completed, Selected }
	private State state;
	private Transform trans;
	private Vector3 fullScale;

	public void Init	()
	{
		// The scale is cached on the first call, before any Pop has changed it.
		if(trans == null) {
			trans = transform;
			fullScale = trans.localScale;
		}
	}

	public void HideAnim	()
	{
		SetState(State.Locked, false);
	}

	public void ShowAnim	(bool completed, bool hasSong)
	{
		// The Open state shows none of the three marker objects; only songObject follows hasSong.
		SetState(completed ? State.Completed : State.Open, hasSong);
	}

	public void ShowLikeSelected	(bool hasSong)
	{
		SetState(State.Selected, hasSong);
	}

	void SetState	(State newState, bool hasSong)
	{
		Init();
		Show(lockedObject, newState == State.Locked);
		Show(completedObject, newState == State.Completed);
		Show(selectedObject, newState == State.Selected);
		Show(songObject, hasSong);
		StopCoroutine("Pop");
		trans.localScale = fullScale;
		// state starts as None, so the first open, completed or selected state also pops.
		if(newState != state && newState != State.Locked && gameObject.activeInHierarchy) {
			StartCoroutine("Pop");
		}
		state = newState;
	}

	static void Show	(GameObject go, bool on)
	{
		if(go != null) go.SetActive(on);
	}

	IEnumerator Pop	()
	{
		for(float f = 0; f < 1; ) {
			f = Mathf.Clamp01(f + Time.smoothDeltaTime / animTime);
			trans.localScale = fullScale * f;
			yield return null;
		}
	}
}
