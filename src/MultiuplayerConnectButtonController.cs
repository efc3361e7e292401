using UnityEngine;
using UnityEngine.EventSystems;

// The LAN button of the multiplayer screen: a tap opens its choices (as server / as client), another
// closes them; the manager closes them when the screen is left (SwitchButtonLAN(false)).
public class MultiuplayerConnectButtonController : MonoBehaviour, IPointerClickHandler {

	public GameObject[]		showWhenOn		= new GameObject[0];
	public GameObject[]		hideWhenOn		= new GameObject[0];

	public bool				isOn			{ get; private set; }

	void Start() {
		MultiplayerNetworkingManager.Instance.RegisterLanButton(this);
		SwitchButtonState(false);
	}

	public void OnPointerClick(PointerEventData eventData) {
		SwitchButtonState(!isOn);
	}

	public void SwitchButtonState(bool state) {
		isOn = state;
		foreach(GameObject go in showWhenOn) {
			if(go != null) go.SetActive(state);
		}
		foreach(GameObject go in hideWhenOn) {
			if(go != null) go.SetActive(!state);
		}
	}
}
