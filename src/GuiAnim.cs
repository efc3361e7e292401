/*
 * Each entry point stops both coroutines before acting, so only one scale animation runs at a
 * time. Init caches the scale the object has on the first call as fullScale, and every path
 * returns to that scale. ShowAnim and HideAnim interpolate from the current scale to fullScale or
 * zero over 0.25 s.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Shows an object (after delay) by scaling it up from zero to its own scale, and hides it by
/// scaling it down; hidden means inactive.
/// </summary>
public class GuiAnim : MonoBehaviour
{
	public float delay;

	private const float animTime = 0.25f;
	private Transform trans;
	private Vector3 fullScale;
	private bool init;

	void Init	()
	{
		if(!init) {
			init = true;
			trans = transform;
			fullScale = trans.localScale;
		}
	}

	public void Show	()
	{
		Init();
		StopCoroutine("HideAnim");
		StopCoroutine("ShowAnim");
		// Only an inactive object restarts from zero; an active one caught mid-hide grows from its
		// current scale.
		if(!gameObject.activeSelf) {
			trans.localScale = Vector3.zero;
			gameObject.SetActive(true);
		}
		// A coroutine can't start while a parent is inactive, so the object jumps straight to full
		// scale.
		if(gameObject.activeInHierarchy) {
			StartCoroutine("ShowAnim");
		} else {
			trans.localScale = fullScale;
		}
	}

	public void Hide	(float hideDelay = 0)
	{
		Init();
		StopCoroutine("ShowAnim");
		StopCoroutine("HideAnim");
		// When the hierarchy is inactive, the coroutine can't run, so the hide happens at once.
		if(gameObject.activeInHierarchy) {
			StartCoroutine("HideAnim", hideDelay);
		} else {
			HideImmediately();
		}
	}

	public void HideImmediately	()
	{
		Init();
		StopCoroutine("ShowAnim");
		StopCoroutine("HideAnim");
		trans.localScale = fullScale;
		gameObject.SetActive(false);
	}

	public void ShowWithoutAnim	()
	{
		Init();
		StopCoroutine("ShowAnim");
		StopCoroutine("HideAnim");
		trans.localScale = fullScale;
		gameObject.SetActive(true);
	}

	IEnumerator ShowAnim	()
	{
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		Vector3 from = trans.localScale;
		for(float f = 0; f < 1; ) {
			// f advances by smoothDeltaTime / 0.25, so at 60 fps the animation takes about 15
			// frames.
			f = Mathf.Clamp01(f + Time.smoothDeltaTime / animTime);
			trans.localScale = Vector3.Lerp(from, fullScale, f);
			yield return null;
		}
	}

	IEnumerator HideAnim	(float hideDelay)
	{
		if(hideDelay > 0) {
			yield return new WaitForSeconds(hideDelay);
		}
		Vector3 from = trans.localScale;
		for(float f = 0; f < 1; ) {
			f = Mathf.Clamp01(f + Time.smoothDeltaTime / animTime);
			trans.localScale = Vector3.Lerp(from, Vector3.zero, f);
			yield return null;
		}
		// Restoring fullScale before deactivating means any later activation shows the object at
		// full size.
		trans.localScale = fullScale;
		gameObject.SetActive(false);
	}
}
