using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Base;

public class MHTextLocalizationResizer : MHBehaviour
{
	private Text textComponent;

	public string language;
	public int overrideFontSize;

	private char separator = ',';

	private bool shouldResize = true;

	void Awake()
	{
		textComponent = GetComponent<Text>();
		//First check if we need to alter the font size.
		if( textComponent == null || textComponent.resizeTextForBestFit )
			shouldResize = false;
		if( string.IsNullOrEmpty( language ) )
			shouldResize = false;
		if( !shouldResize )
			return;
		// Reset so that only a matching language turns resizing back on.
		shouldResize = false;
		//Then split up the text on our seperator to get all the different languages that this text should have bigger font for.
		string[] languages = language.Split( separator );
		// Entries are compared exactly as written, so a space after a comma or different casing
		// prevents a match.
		foreach (string lang in languages) {
			//If we are currently on one of those languages then the text should be resized.
			if( Language.CurrentLanguage().ToString() == lang ) {
				shouldResize = true;
				break;
			}
		}
	}

	new void Start()
	{
		// base.Start only runs when resizing applies.
		if( !shouldResize )
			return;

		//We are currently using a language that has bigger text. We will there resize the text to fit the components better.
		//This is not done in awake as most of the needed components will not be initialized.
		base.Start();
		textComponent.fontSize = overrideFontSize;
	}
}
