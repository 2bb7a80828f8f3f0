/*
 * Loads the JSON text asset at Resources path Config/Config into one Settings object on the first
 * property read and serves its sections from then on. Every later read returns the same instances.
 * System.Text.Json reads public fields and takes enums by name, so ConfigType is written in the
 * file as "Development" or "Production". StoreSection reaches back through ConfigMain for the
 * bundle identifier.
 */
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The app's settings, read once from the settings file Config/Config: its sections hold the
/// fields the code reads.
/// </summary>
public static class ConfigManager
{
    public enum ConfigType
    {
        Development,
        Production
    }

    public class MainSection
    {
        public string App_name;
        public string Bundle_identifier;
        /// <summary>
        /// Stays -1 when the file omits the key, because deserialization overwrites only the fields
        /// present in the JSON.
        /// </summary>
        public int Default_screen_to_start = -1;
        public string configBundle;
        public string Leaderboard_game;
        public string projectCode;
        /// <summary>
        /// The IScreenFlow class the navigation Manager builds (a type name Type.GetType finds).
        /// </summary>
        public string Screen_flow;
    }

    public class StoreSection
    {
        public string Store_url_base;

        public string GetFullStoreUrl()
        {
            // No separator is added, so Store_url_base must already end with whatever should come
            // right before the bundle identifier.
            return Store_url_base + ConfigMain.Bundle_identifier;
        }
    }

    public class BaseUrls
    {
        /// <summary>
        /// Read by name thanks to the JsonStringEnumConverter added in Load.
        /// </summary>
        public ConfigType configType;
    }

    public class UrlsSection
    {
        public string Mhapi_base;
        public string Analytics_url;
        /// <summary>
        /// Pre-built so that a file without this key still leaves configBaseUrls non-null.
        /// </summary>
        public BaseUrls configBaseUrls = new BaseUrls();
    }

    public class VersionSection
    {
        public string version;
        public string lastCommit;

        public string GetFullVersion()
        {
            return version;
        }

        public string GetLastCommit()
        {
            return lastCommit;
        }
    }

    public class GoogleAnalyticsSection
    {
        public string Tracking_code;
    }

    /// <summary>
    /// The root type the JSON maps onto. Each section is pre-built, so a section key missing from
    /// the file yields an object with default fields rather than null.
    /// </summary>
    class Settings
    {
        public MainSection ConfigMain = new MainSection();
        public StoreSection ConfigStore = new StoreSection();
        public UrlsSection ConfigUrls = new UrlsSection();
        public VersionSection ConfigVersion = new VersionSection();
        public GoogleAnalyticsSection ConfigGoogleAnalytics = new GoogleAnalyticsSection();
    }

    /// <summary>
    /// Null until the first property read triggers Load.
    /// </summary>
    static Settings settings;

    public static MainSection ConfigMain { get { return Load().ConfigMain; } }
    public static StoreSection ConfigStore { get { return Load().ConfigStore; } }
    public static UrlsSection ConfigUrls { get { return Load().ConfigUrls; } }
    public static VersionSection ConfigVersion { get { return Load().ConfigVersion; } }

    /// <summary>
    /// Gives the Google Analytics component this project's tracking code, app name, bundle and version.
    /// </summary>
    public static void LoadGoogleAnalyticsSettingsForCurrentProject(GoogleAnalyticsV4 googleAnalytics)
    {
        // Calls Load directly because this section has no public property.
        googleAnalytics.trackingCode = Load().ConfigGoogleAnalytics.Tracking_code;
        googleAnalytics.productName = ConfigMain.App_name;
        googleAnalytics.bundleIdentifier = ConfigMain.Bundle_identifier;
        googleAnalytics.bundleVersion = ConfigVersion.version;
    }

    static Settings Load()
    {
        if (settings == null)
        {
            // IncludeFields is required, since every section stores its values in public fields
            // and System.Text.Json otherwise ignores fields.
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
            options.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
            // A missing asset makes Resources.Load return null, so reading .text throws. A failed
            // parse throws before settings is assigned, so the next call tries again.
            settings = JsonSerializer.Deserialize<Settings>(Resources.Load<TextAsset>("Config/Config").text, options);
        }
        return settings;
    }
}
