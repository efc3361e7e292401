using UnityEngine;
using UnityEngine.UI;

// A player's bar in a two-player game: one slot per form of the match (as many as the scene gives).
public class MultiplayerBarScript : MonoBehaviour {

	public MultiplayerBarSlotScript[]	slots;
	public Text							nameText;
	public Text							scoreText;

	public string						playerName		{ get; private set; }
	public int							score			{ get; private set; }
	public bool							isResultCounted;	// set by MultiplayerResultScript, cleared by Init

	private bool[]						slotShown;
	private bool[]						slotDone;

	void Awake() {
		Reset();
	}

	public void Init(string name) {
		playerName		= name;
		isResultCounted	= false;
		if(nameText != null) nameText.text = name;
		SetScore(0);
		Reset();
	}

	// The slot of the form being built fills with its progress; a finished form grows up once.
	// Earlier slots keep what they showed (full when built, grey part-filled when missed).
	public void UpdateBar(int[] forms, int level, float progress, int score) {
		SetScore(score);
		if(forms == null || slots == null || level < 0) return;
		CheckSlots();

		int count = Mathf.Min(slots.Length, forms.Length);
		for(int i = 0; i < count && i < level; i++) {
			if(!slotShown[i]) ShowSlot(i, forms[i]);
		}
		if(level >= count || slotDone[level]) return;

		ShowSlot(level, forms[level]);
		slots[level].Fill(progress);
		if(progress >= 1f) {
			slotDone[level] = true;
			slots[level].GrowUpAnim(true);
		}
	}

	// Clears the slots; the name and score stay for the result screen.
	public void Reset() {
		if(slots == null) return;
		CheckSlots();
		for(int i = 0; i < slots.Length; i++) {
			slotShown[i]	= false;
			slotDone[i]		= false;
			if(slots[i] == null) continue;
			slots[i].Reset();
			// LoadSprite shows the images again only for a new sprite name, so forget the old one.
			if(slots[i].characterToFill != null) slots[i].characterToFill.sprite = null;
		}
	}

	void ShowSlot(int i, int form) {
		slotShown[i] = true;
		slots[i].LoadSprite(form.ToString());
	}

	void CheckSlots() {
		if(slotShown == null || slotShown.Length != slots.Length) {
			slotShown	= new bool[slots.Length];
			slotDone	= new bool[slots.Length];
		}
	}

	void SetScore(int value) {
		score = value;
		if(scoreText != null) scoreText.text = value.ToString("N0");
	}
}
