using UnityEngine;

/// <summary>
/// Tells its listeners that its button is the selected one (by the object's name); does so itself
/// when enabled if selectOnEnable is set.
/// </summary>
public class SelectedButtonHighlighter : MonoBehaviour
{
	public event SelectedButtonHighlighter.EventHandlerSelect SelectEvent;

	public bool selectOnEnable;

	void OnEnable	()
	{
		if(selectOnEnable) {
			Select();
		}
	}

	public void Select	()
	{
		if(SelectEvent != null) {
			SelectEvent(name);
		}
	}

	public delegate void EventHandlerSelect(string name);
}
