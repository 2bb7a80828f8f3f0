using UnityEngine;

/// <summary>
/// A slot that what it holds can bring in front of its siblings or send behind them.
/// </summary>
public class Slot : MonoBehaviour
{
    public void BringToFront()
    {
        transform.SetAsLastSibling();
    }

    public void SendToBack()
    {
        transform.SetAsFirstSibling();
    }
}
