/*
 * Exposes a single scene-wide MultiplayerBettingManager through Instance, which finds one with
 * FindObjectOfType on first use, caches it, and logs an error if none exists; the other methods
 * are empty.
 */
using UnityEngine;

public class MultiplayerBettingManager : MonoBehaviour
{
	private static MultiplayerBettingManager instance = null;
	public static MultiplayerBettingManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = GameObject.FindObjectOfType(typeof(MultiplayerBettingManager)) as MultiplayerBettingManager;
				if (instance == null)
				{
					Debug.LogError("[MAGIK] NIE ZNALAZLEM: MultiplayerBettingManager");
				}
			}

			return instance;
		}
	}

	void Awake()
	{
	}

	private void ChooseStakeWindowShown()
	{

	}

	private void LevelSelected(string obj)
	{

	}

	void MatchmakingDone(string roomId, string region, string levelId)
	{

	}

	void BettingClosed()
	{

	}

	public void ShowStakeChooseWindow()
	{

	}
}
