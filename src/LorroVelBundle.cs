using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Jalbelio.Framework.Modules;
using UnityEngine;

/// <summary>
/// The build's modules, read from the settings file Config/LorroVelBundle (or
/// Config/LorroVelBundle.&lt;slug&gt; for another build): the slug, then each LorroVel class of
/// the build with the property values, by key, that differ from the defaults in its code, and the
/// build's own screen flow (Screen_flow) where it has one.
/// </summary>
public class LorroVelBundle
{
    static LorroVelBundle buildBundle;

    public string BundleSlug;
    public string Screen_flow;
    public List<LorroVel> lorroVels = new List<LorroVel>();

    public static LorroVelBundle GetBuildBundle()
    {
        if (buildBundle == null)
        {
            buildBundle = Load(null);
        }
        return buildBundle;
    }

    /// <summary>
    /// Makes the bundle of the given slug (null: the default one) the build's bundle.
    /// </summary>
    public static LorroVelBundle Load(string slug)
    {
        string path = slug == null ? "Config/LorroVelBundle" : "Config/LorroVelBundle." + slug;
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            throw new UnityException("Module bundle not found: " + path);
        }
        buildBundle = Parse(asset.text);
        return buildBundle;
    }

    public static LorroVelBundle Parse(string json)
    {
        LorroVelBundle bundle = new LorroVelBundle();
        using (JsonDocument document = JsonDocument.Parse(json))
        {
            JsonElement root = document.RootElement;
            bundle.BundleSlug = root.GetProperty("BundleSlug").GetString();
            JsonElement flow;
            if (root.TryGetProperty("Screen_flow", out flow))
            {
                bundle.Screen_flow = flow.GetString();
            }
            foreach (JsonProperty module in root.GetProperty("modules").EnumerateObject())
            {
                Type type = typeof(LorroVelBundle).Assembly.GetType(module.Name);
                if (type == null || !typeof(LorroVel).IsAssignableFrom(type))
                {
                    throw new UnityException("Unknown module in bundle: " + module.Name);
                }
                LorroVel lorroVel = (LorroVel)Activator.CreateInstance(type);
                List<LorroVelProperty> properties = Properties(lorroVel).ToList();
                foreach (JsonProperty setting in module.Value.EnumerateObject())
                {
                    LorroVelProperty property = properties.FirstOrDefault(p => p.key == setting.Name);
                    if (property == null)
                    {
                        throw new UnityException("Unknown property " + setting.Name + " of " + module.Name);
                    }
                    property.value = Value(setting.Value);
                }
                bundle.lorroVels.Add(lorroVel);
            }
        }
        return bundle;
    }

    /// <summary>
    /// Calls AtStartApp on each enabled module, in the bundle's order.
    /// </summary>
    public void StartApp()
    {
        foreach (LorroVel lorroVel in lorroVels)
        {
            if (lorroVel.enabled.AsBool)
            {
                lorroVel.AtStartApp();
            }
        }
    }

    public T GetLorroVel<T>() where T : LorroVel
    {
        return lorroVels.OfType<T>().FirstOrDefault();
    }

    static IEnumerable<LorroVelProperty> Properties(LorroVel lorroVel)
    {
        return lorroVel.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(f => f.FieldType == typeof(LorroVelProperty))
            .Select(f => (LorroVelProperty)f.GetValue(lorroVel));
    }

    static object Value(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            case JsonValueKind.Number:
                int number;
                return element.TryGetInt32(out number) ? (object)number : element.GetDouble();
            default:
                return element.GetString();
        }
    }
}
