/*
 * Fills the Text component on this object with the last commit, config bundle, uppercased config
 * type, full version and LorroVel build bundle slug, joined by dashes.
 */
using UnityEngine.UI;
using UnityEngine;

public class VersionNumberDetector : MonoBehaviour
{

    void Start()
    {
        GetComponent<Text>().text =
        ConfigManager.ConfigVersion.GetLastCommit()
        + " - " + ConfigManager.ConfigMain.configBundle
        + " - " + ConfigManager.ConfigUrls.configBaseUrls.configType.ToString().ToUpper()
        + " -  " + ConfigManager.ConfigVersion.GetFullVersion()
        + " - LorroVelBundle:" + LorroVelBundle.GetBuildBundle().BundleSlug;
    }
}
