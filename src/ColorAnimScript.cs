using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Turns the colour of its Graphic or SpriteRenderer from fromColor to toColor (back: the other
/// way); with pingPong it then goes back, a flash. The start counter fades in at a pause and out
/// when play goes on; the background flashes at a failed tap.
/// </summary>
public class ColorAnimScript : MonoBehaviour
{
	public Color fromColor = new Color(1f, 1f, 1f, 0f);
	public Color toColor = Color.white;
	public float animTime = 0.3f;
	public bool pingPong;

	private Graphic graphic;
	private SpriteRenderer sprite;
	private bool isDuring;

	public void StartAnim	(bool back = false)
	{
		StopCoroutine("Anim");
		if(gameObject.activeInHierarchy) {
			isDuring = true;
			StartCoroutine("Anim", back);
		} else {
			isDuring = false;
			SetColor(back || pingPong ? fromColor : toColor);
		}
	}

	public void StopAnim	(bool reset)
	{
		StopCoroutine("Anim");
		isDuring = false;
		if(reset) {
			SetColor(fromColor);
		}
	}

	public bool AnimIsDuring	()
	{
		return isDuring;
	}

	IEnumerator Anim	(bool back)
	{
		Color a = back ? toColor : fromColor;
		Color b = back ? fromColor : toColor;
		for(int pass = pingPong ? 2 : 1; pass > 0; pass--) {
			for(float f = 0; f < 1; ) {
				f = Mathf.Clamp01(f + Time.smoothDeltaTime / animTime);
				SetColor(Color.Lerp(a, b, f));
				yield return null;
			}
			Color c = a;
			a = b;
			b = c;
		}
		isDuring = false;
	}

	void SetColor	(Color c)
	{
		if(graphic == null && sprite == null) {
			graphic = GetComponent<Graphic>();
			sprite = GetComponent<SpriteRenderer>();
		}
		if(graphic != null) graphic.color = c;
		if(sprite != null) sprite.color = c;
	}
}
