/*
 * Applies one of three preset colors, or any given color, to an optional Text and Image at the
 * same time, so both targets always end up with the same color.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Base;

public class ChangeColor : MHBehaviour {

    public Text toChangeText;
    public Image toChangeImage;

    public Color color1;
    public Color color2;
    public Color color3;

    public void ChangeToColor1() {
        ChangeToColor(color1);
    }

    public void ChangeToColor2() {
        ChangeToColor(color2);
    }

    public void ChangeToColor3() {
        ChangeToColor(color3);
    }

    /// <summary>
    /// Either target may be left unassigned; a null one is skipped, so with both null the call does
    /// nothing.
    /// </summary>
    public void ChangeToColor(Color newColor) {
        if (toChangeText != null) {
            toChangeText.color = newColor;
        }
        if (toChangeImage != null) {
            toChangeImage.color = newColor;
        }
    }

}
