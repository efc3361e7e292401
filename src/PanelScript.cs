using UnityEngine;
using System.Collections;

/// <summary>
/// A screen or popup. Hidden means inactive, so its buttons can't be tapped. Showing it shows its
/// GuiAnims: the ones listed in anims, or else every GuiAnim below it.
/// </summary>
public class PanelScript : MonoBehaviour
{
	public GuiAnim[] anims;
	public bool isShowed;

	private const float hideTime = 0.3f;

	public void Init	()
	{
		if(anims == null || anims.Length == 0) {
			anims = GetComponentsInChildren<GuiAnim>(true);
		}
		isShowed = false;
		gameObject.SetActive(false);
	}

	public void ShowPanel	(float delay)
	{
		StopCoroutine("Deactivate");
		StopCoroutine("ShowAnims");
		isShowed = true;
		gameObject.SetActive(true);
		if(delay > 0 && gameObject.activeInHierarchy) {
			foreach(GuiAnim anim in anims) {
				if(anim != null) anim.HideImmediately();
			}
			StartCoroutine("ShowAnims", delay);
		} else {
			foreach(GuiAnim anim in anims) {
				if(anim != null) anim.Show();
			}
		}
	}

	public void HidePanel	(bool now = false)
	{
		isShowed = false;
		StopCoroutine("ShowAnims");
		if(now || !gameObject.activeInHierarchy) {
			StopCoroutine("Deactivate");
			gameObject.SetActive(false);
			return;
		}
		foreach(GuiAnim anim in anims) {
			if(anim != null) anim.Hide();
		}
		StopCoroutine("Deactivate");
		StartCoroutine("Deactivate");
	}

	// Brings the shown parts of the panel to their full look at once.
	public void RefreshPanel	()
	{
		if(!isShowed) {
			return;
		}
		gameObject.SetActive(true);
		foreach(GuiAnim anim in anims) {
			if(anim != null && anim.gameObject.activeSelf) anim.ShowWithoutAnim();
		}
	}

	IEnumerator ShowAnims	(float delay)
	{
		yield return new WaitForSeconds(delay);
		foreach(GuiAnim anim in anims) {
			if(anim != null) anim.Show();
		}
	}

	IEnumerator Deactivate	()
	{
		yield return new WaitForSeconds(hideTime);
		gameObject.SetActive(false);
	}
}
