using UnityEngine;
using System.Collections;

/// <summary>
/// A button shrinks a little while pressed; soundType is the sound of its click (None: silent).
/// </summary>
public class ButtonAnimScript : MonoBehaviour
{
	public SoundType soundType = SoundType.Button;
	public float downScale = 0.9f;

	private Transform trans;
	private Vector3 fullScale;

	public void AnimDown	()
	{
		ScaleTo(downScale);
	}

	public void AnimUp	()
	{
		ScaleTo(1f);
	}

	void ScaleTo	(float factor)
	{
		if(trans == null) {
			trans = transform;
			fullScale = trans.localScale;
		}
		StopCoroutine("Scale");
		if(gameObject.activeInHierarchy) {
			StartCoroutine("Scale", factor);
		} else {
			trans.localScale = fullScale;
		}
	}

	IEnumerator Scale	(float factor)
	{
		Vector3 from = trans.localScale;
		for(float f = 0; f < 1; ) {
			f = Mathf.Clamp01(f + Time.smoothDeltaTime * 10f);
			trans.localScale = Vector3.Lerp(from, fullScale * factor, f);
			yield return null;
		}
	}
}
