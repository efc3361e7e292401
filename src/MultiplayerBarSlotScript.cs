/*
 * Runs one slot of a multiplayer progress bar: a character portrait and a circle fill together
 * with progress over a gray copy of the portrait, and a grow-and-fade effect can be played on the
 * portrait. The effect runs as a name-started coroutine that GrowUpAnim restarts and Reset stops,
 * while isGrowUpAnim tells callers whether it is still running.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ONE Slot of multiplayer bar
/// </summary>
public class MultiplayerBarSlotScript : MonoBehaviour
{
    public bool TEST_ANIM;
    public Image characterToFill;
    public Image characterGray;	// To jest obrazek szary postaci, jak nie dojechala
    public Image circleToFill;

    public float scaleSpeed = 1;
    public float alphaSpeed = 1;
    public Vector3 fromScale = Vector3.zero;
    public Vector3 toScale = new Vector3(1.5f, 1.5f, 1.5f);

    private Vector3 targetScale = Vector3.one;
    private Color targetColor = Color.white;

    public bool isGrowUpAnim { get; private set; }
    public float growUpScaleFactore { get; private set; }
    private float growUpColorFactore;

    private Transform growUpTrans;

    public void LoadSprite(string name)
    {
        // The sprite is reloaded only when its name differs, so repeated calls with the same name
        // skip the Resources lookup and keep the images as they are.
        if (characterToFill.sprite == null || characterToFill.sprite.name != name)
        {
            characterToFill.sprite = Resources.Load<Sprite>("Characters/" + name);
            characterGray.sprite = characterToFill.sprite;
            characterToFill.enabled = true;
            characterGray.enabled = true;
            circleToFill.enabled = true;
        }
    }

    public void Fill(float percent_0_1)
    {
        characterToFill.fillAmount = percent_0_1;
        circleToFill.fillAmount = percent_0_1;
    }

    public void Reset()
    {
        // Stopping by string matches the string-based StartCoroutine in GrowUpAnim, which this
        // needs in order to find the running coroutine.
        StopCoroutine("GrowUpCoro");
        isGrowUpAnim = false;
        characterToFill.transform.localScale = Vector3.one;
        // Only alpha is restored; the RGB of targetColor is left as it is.
        targetColor.a = 1;
        characterToFill.color = targetColor;
        characterToFill.enabled = false;
        characterGray.enabled = false;
        circleToFill.enabled = false;
        characterToFill.fillAmount = 0;
        circleToFill.fillAmount = 0;
    }

    public void GrowUpAnim(bool start)
    {
        if (growUpTrans == null)
        {
            growUpTrans = characterToFill.transform;
        }

        // Stopping first means a repeated call restarts the effect instead of running two
        // coroutines on the same transform.
        StopCoroutine("GrowUpCoro");

        characterToFill.enabled = true;
        characterGray.enabled = false;
        circleToFill.enabled = false;
        characterToFill.fillAmount = 1;
        circleToFill.fillAmount = 0;

        // Both factors start at zero, so the coroutine grows from fromScale at full opacity.
        growUpScaleFactore = 0;
        growUpColorFactore = 0;

        targetScale = fromScale;
        targetColor.a = 1;

        growUpTrans.localScale = targetScale;
        characterToFill.color = targetColor;

        if (start)
        {
            StartCoroutine("GrowUpCoro");
        }
    }

    System.Collections.IEnumerator GrowUpCoro()
    {
        isGrowUpAnim = true;
        
        do
        {
            if (growUpScaleFactore < 1)
            {
                // The factor rises by scaleSpeed per second, so with scaleSpeed 1 the growth takes
                // about one second; Vector3.Lerp clamps, so overshoot past 1 holds at toScale.
                growUpScaleFactore += Time.smoothDeltaTime * scaleSpeed;
                targetScale = Vector3.Lerp(fromScale, toScale, growUpScaleFactore);
                growUpTrans.localScale = targetScale;
            }

            // The fade only starts once the portrait has grown to at least normal size, or to toScale
            // when smaller; with toScale 1.5 and fromScale zero, that is at a scale factor of about 0.67.
            if (targetScale.x >= Mathf.Min(1, toScale.x))
            {
                growUpColorFactore += Time.smoothDeltaTime * alphaSpeed;
                // Mathf.Lerp clamps too, so alpha stays at 0 once the fade factor passes 1.
                targetColor.a = Mathf.Lerp(1, 0, growUpColorFactore);
                characterToFill.color = targetColor;
            }
            yield return new WaitForEndOfFrame();
        } while (growUpScaleFactore <= 1 || growUpColorFactore <= 1);

        // Reached only after both factors exceed 1, that is, once growth and fade have both
        // finished.
        isGrowUpAnim = false;

        yield break;
    }
}
