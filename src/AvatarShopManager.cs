using UnityEngine;

/// <summary>
/// The avatar shop: a chosen avatar becomes the player's multiplayer avatar.
/// </summary>
public class AvatarShopManager : MonoBehaviour
{
	private static AvatarShopManager instance = null;
	public static AvatarShopManager Instance { get { if(instance == null) { instance = FindObjectOfType<AvatarShopManager>();
		if(instance == null) Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: AvatarShopManager"); } return instance; } }

	public void SetAvatar(int id, PanelType panelToReturnTo) {
		MultiplayerNetworkingManager.Instance.SwitchPlayerAvatar(id);
		FormsManager.Instance.ShowPanel(panelToReturnTo);
	}
}
