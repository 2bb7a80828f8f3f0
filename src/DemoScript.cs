using UnityEngine;

public class DemoScript : MonoBehaviour {
	public GUIText guiTextDemoScript;
	public string appName;
	
	// Use this for initialization
	void Start () {
		// Runs only once at start, so later installs or removals aren't shown.
		guiTextDemoScript.text=appName +":"+CheckInstalledApp.Check (appName);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
