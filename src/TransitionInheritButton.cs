using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Extended Button which accepts other SelectableStateGraphic components and will force the same transitions initiate by the
/// main Button component.
/// </summary>
public class TransitionInheritButton : Button 
{
	
	public SelectableStateGraphic[] otherButtons;

	protected override void DoStateTransition (SelectionState state, bool instant)
	{
		// Do the default first
		base.DoStateTransition(state, instant);

		// then push our state to all buttons.
		if (otherButtons != null) {
			foreach(SelectableStateGraphic otherButton in otherButtons) {
				// Relies on Selectable's state numbering matching
				// SelectableStateGraphic.SelectionState. Entries must be non-null.
				otherButton.DoTransition((int)state);
			}
		}

	}



}
