/*
 * Relays pointer and submit events from one Button or Toggle to the shared ButtonsManager, and
 * drives the control's child ButtonAnimScript animations and click sound. ButtonsManager adds one
 * instance per control and calls Init. Every handler drops the event while ButtonsManager.IsIgnore
 * is set, or while the control is disabled or not interactable. A press plays the down animation
 * and reports ButtonDown. A release plays the up animation. A click or submit plays the sound and
 * reports ButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonHelperScript : MonoBehaviour,
ISubmitHandler,
IPointerClickHandler,
IPointerDownHandler,
IPointerUpHandler
{
    private ButtonsManager manager;
    private Transform trans;
    private ButtonAnimScript[] buttonAnims;
    private bool init;
    private Button button;
    private Toggle toggle;

    /// <summary>
    /// Runs only once per instance, so later calls keep the first manager. The animation lookup
    /// includes inactive children.
    /// </summary>
    public void Init(ButtonsManager _manager)
    {
        if (init)
            return;
        init = true;

        manager = _manager;
        trans = transform;
        button = trans.GetComponent<Button>();
        toggle = trans.GetComponent<Toggle>();
        buttonAnims = trans.GetComponentsInChildren<ButtonAnimScript>(true);
    }

    /// <summary>
    /// True only when a Button, or failing that a Toggle, is both enabled and interactable. False
    /// when the object has neither.
    /// </summary>
    bool IsOn
    {
        get
        {
            if (button != null)
                return button.enabled && button.interactable;
            else if (toggle != null)
                return toggle.enabled && toggle.interactable;
            return false;
        }
    }    
    #region interfaces

    public void OnPointerDown(PointerEventData eventData = null)
    {
        if (ButtonsManager.IsIgnore || !IsOn)
            return;
        ButtonDownAnim();
        manager.ButtonDown(this);
    }
    public void OnPointerUp(PointerEventData eventData = null)
    {
        if (ButtonsManager.IsIgnore || !IsOn)
            return;
        ButtonUpAnim();
    }
    public void OnPointerClick(PointerEventData eventData = null)
    {
        if (ButtonsManager.IsIgnore || !IsOn)
            return;
        ButtonSound();
        manager.ButtonClick(this);
    }
    public void OnSubmit(BaseEventData eventData)
    {
        if (ButtonsManager.IsIgnore || !IsOn)
            return;
        ButtonSound();
        manager.ButtonClick(this);
    }

    #endregion

    #region anims

    void ButtonDownAnim()
    {
        if (ButtonsManager.IsIgnore || !IsOn)
            return;
        if (buttonAnims != null && buttonAnims.Length > 0)
            for (int i = 0; i < buttonAnims.Length; i++)
                buttonAnims[i].AnimDown();
    }

    void ButtonUpAnim()
    {
        if (buttonAnims != null && buttonAnims.Length > 0)
            for (int i = 0; i < buttonAnims.Length; i++)
                buttonAnims[i].AnimUp();
    }

    /// <summary>
    /// Only the first child animation's sound type is used, and nothing plays when there are no
    /// child animations.
    /// </summary>
    void ButtonSound()
    {
        if (buttonAnims != null && buttonAnims.Length > 0 && buttonAnims[0].soundType != SoundType.None)
            SoundManager.Instance.PlaySound(buttonAnims[0].soundType);
    }    

    #endregion

}
