using UnityEngine;
using UnityEngine.UI;

// The two-player result: names and scores from the bars, the winner (higher score; equal scores are
// a draw, counted for nobody), wins and losses counted once a match when every player has ended.
public class MultiplayerResultScript : MonoBehaviour {

	public Text[]					nameTexts		= new Text[0];		// indexed like the bars (0 = this device)
	public Text[]					scoreTexts		= new Text[0];
	public Text[]					winsTexts		= new Text[0];
	public Text[]					losesTexts		= new Text[0];
	public GameObject[]				winnerMarks		= new GameObject[0];
	public Text						winnerText;
	public string					drawText		= "DRAW";
	public string					waitingText		= "...";

	public int						winnerID		{ get; private set; }	// bar index, -1 draw or not known yet
	public bool						isShowed		{ get; private set; }

	private MultiplayerBarScript[]	bars;
	private bool					isWaiting;

	public void ShowResultScreen(MultiplayerBarScript[] playersBars) {
		bars		= playersBars;
		isShowed	= true;
		isWaiting	= false;
		foreach(MultiplayerBarScript bar in bars) {
			if(InMatch(bar) && !bar.isResultCounted) isWaiting = true;
		}
		Refresh();
	}

	public void HideResultScreen() {
		if(isWaiting) Count();
		isShowed = false;
	}

	void Update() {
		if(isShowed) Refresh();
	}

	void Refresh() {
		// The other side's last progress can still come while the game waits for everyone's end; the
		// bot's is all here (and it is gone by then).
		if(isWaiting && (!MultiplayerNetworkingManager.Instance.waitForEndOfGame || MultiplayerNetworkingManager.Instance.isBotEnabled)) Count();

		winnerID = isWaiting ? -1 : FindWinner();
		for(int i = 0; i < bars.Length; i++) {
			bool used = InMatch(bars[i]);
			SetText(nameTexts, i, used ? bars[i].playerName : string.Empty);
			SetText(scoreTexts, i, used ? bars[i].score.ToString("N0") : string.Empty);
			SetText(winsTexts, i, used ? MultiplayerNetworkingManager.Instance.GetPlayerWinGames(i).ToString("N0") : string.Empty);
			SetText(losesTexts, i, used ? MultiplayerNetworkingManager.Instance.GetPlayerLoseGames(i).ToString("N0") : string.Empty);
			if(i < winnerMarks.Length && winnerMarks[i] != null) winnerMarks[i].SetActive(i == winnerID);
		}
		if(winnerText != null) {
			winnerText.text = isWaiting ? waitingText : (winnerID >= 0 ? bars[winnerID].playerName : drawText);
		}
	}

	void Count() {
		isWaiting = false;
		int winner = FindWinner();
		for(int i = 0; i < bars.Length; i++) {
			if(!InMatch(bars[i]) || bars[i].isResultCounted) continue;
			bars[i].isResultCounted = true;
			if(winner == -1) continue;
			if(i == winner) {
				MultiplayerNetworkingManager.Instance.AddPlayerWinGame(i);
			} else {
				MultiplayerNetworkingManager.Instance.AddPlayerLoseGame(i);
			}
		}
	}

	int FindWinner() {
		int winner = -1;
		int best = int.MinValue;
		for(int i = 0; i < bars.Length; i++) {
			if(!InMatch(bars[i])) continue;
			if(bars[i].score > best) {
				best	= bars[i].score;
				winner	= i;
			} else if(bars[i].score == best) {
				winner	= -1;
			}
		}
		return winner;
	}

	bool InMatch(MultiplayerBarScript bar) {
		return bar != null && bar.playerName != null;
	}

	void SetText(Text[] texts, int i, string text) {
		if(i < texts.Length && texts[i] != null) texts[i].text = text;
	}
}
