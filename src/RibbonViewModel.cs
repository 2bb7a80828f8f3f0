using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ribbon with a text, on the background of its kind (art TopRibbon/&lt;kind&gt;).
/// </summary>
public class RibbonViewModel : MonoBehaviour
{
    public enum Backgrounds
    {
        CrossPromo
    }

    public Text text;
    public Image background;

    public void Init(string text, Backgrounds background)
    {
        this.text.text = text;
        this.background.sprite = Resources.Load<Sprite>("TopRibbon/" + background);
    }
}
