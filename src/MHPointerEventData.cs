using UnityEngine.EventSystems;

/// <summary>
/// The engine's pointer data as the board's drag and touch events carry it.
/// </summary>
public class MHPointerEventData
{
	public PointerEventData eventData;

	public MHPointerEventData(PointerEventData e)
	{
		eventData = e;
	}
}
