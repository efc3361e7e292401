/*
 * StartAnim puts the coin at x and y, keeping its z, activates it and starts Anim. Over animTime
 * seconds Anim moves it by flyBy while its scale falls as 1 − f², then restores the scale and
 * deactivates it. StopAnim cuts the flight short, and isDuring is true only while a flight runs.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A coin thrown from a point: it flies up by flyBy and shrinks away, then is inactive.
/// </summary>
public class CoinAnimScript : MonoBehaviour
{
	public Vector3 flyBy = new Vector3(0f, 2f, 0f);
	public float animTime = 0.6f;

	private Transform trans;
	private Vector3 fullScale;
	private bool isDuring;

	public void StartAnim	(float x, float y)
	{
		if(trans == null) {
			trans = transform;
			fullScale = trans.localScale;
		}
		StopCoroutine("Anim");
		gameObject.SetActive(true);
		// A coroutine cannot start while a parent is inactive, so the call returns and isDuring
		// stays as it was.
		if(!gameObject.activeInHierarchy) {
			return;
		}
		trans.position = new Vector3(x, y, trans.position.z);
		isDuring = true;
		StartCoroutine("Anim");
	}

	public void StopAnim	()
	{
		StopCoroutine("Anim");
		isDuring = false;
		gameObject.SetActive(false);
	}

	public bool AnimIsDuring	()
	{
		return isDuring;
	}

	IEnumerator Anim	()
	{
		Vector3 from = trans.position;
		for(float f = 0; f < 1; ) {
			f = Mathf.Clamp01(f + Time.smoothDeltaTime / animTime);
			trans.position = Vector3.Lerp(from, from + flyBy, f);
			trans.localScale = fullScale * (1f - f * f);
			yield return null;
		}
		trans.localScale = fullScale;
		isDuring = false;
		gameObject.SetActive(false);
	}
}
