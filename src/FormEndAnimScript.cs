/*
 * Pulses this object's scale along a half sine over animTime seconds: with pulseScale 1.2 it is 1×
 * at f 0, 1.2× at f 0.5 and 1× again at f 1.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Played when a form is finished: turns objectToActive on and gives this object a short pulse.
/// </summary>
public class FormEndAnimScript : MonoBehaviour
{
	public GameObject objectToActive;
	public float pulseScale = 1.2f;
	public float animTime = 0.5f;

	private Transform trans;
	private Vector3 fullScale;

	public void StartAnim	()
	{
		// Stopping first caches fullScale on the first call and resets to it, so a repeat call
		// never starts from a mid-pulse size.
		StopAnim();
		if(objectToActive != null) {
			objectToActive.SetActive(true);
		}
		if(gameObject.activeInHierarchy) {
			StartCoroutine("Anim");
		}
	}

	public void StopAnim	()
	{
		if(trans == null) {
			trans = transform;
			fullScale = trans.localScale;
		}
		StopCoroutine("Anim");
		trans.localScale = fullScale;
		if(objectToActive != null) {
			objectToActive.SetActive(false);
		}
	}

	IEnumerator Anim	()
	{
		for(float f = 0; f < 1; ) {
			f = Mathf.Clamp01(f + Time.smoothDeltaTime / animTime);
			trans.localScale = fullScale * (1f + (pulseScale - 1f) * Mathf.Sin(f * Mathf.PI));
			yield return null;
		}
	}
}
