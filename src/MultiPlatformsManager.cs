using UnityEngine;

/// <summary>
/// The platform the game is built for; per-platform settings arrays are indexed by it.
/// </summary>
public class MultiPlatformsManager : MonoBehaviour
{
	private static MultiPlatformsManager instance = null;
	public static MultiPlatformsManager Instance
	{
		get {
			if(instance == null) {
				instance = FindObjectOfType<MultiPlatformsManager>();
				if(instance == null) {
					Debug.LogError("[ZENMENIX] NIE ZNALAZLEM: MultiPlatformsManager");
				}
			}
			return instance;
		}
	}

	public TargetPlatform targetPlatform;
}
