using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using Jalbelio.AdMob;
using Jalbelio.Base;
using Jalbelio.FAN;
using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// The banner catalogue, read from the data file CrossPromo/Banners that ships with the game:
    /// {"banners": [...]}, each banner with the fields of its class by name, its type by name, chance
    /// as its weight, dateStart/dateEnd in unix seconds, and, for house banners, its versions.
    /// </summary>
    public class BannerManager : MHModel
    {
        public const string CataloguePath = "CrossPromo/Banners";

        public bool initialized;
        public List<Banner> banners = new List<Banner>();

        class TypeConverter : JsonConverter<MHxPromo.Type>
        {
            public override MHxPromo.Type Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return MHxPromo.Type.Parse(reader.GetString());
            }

            public override void Write(Utf8JsonWriter writer, MHxPromo.Type value, JsonSerializerOptions options)
            {
                writer.WriteStringValue(value.Name);
            }
        }

        public static MHBannerVersion.Orientation GetOrientation()
        {
            return Screen.width > Screen.height ? MHBannerVersion.Orientation.LANDSCAPE : MHBannerVersion.Orientation.PORTRAIT;
        }

        public void Load()
        {
            TextAsset catalogue = Resources.Load<TextAsset>(CataloguePath);
            if (catalogue == null)
            {
                Log("no banner catalogue at", CataloguePath);
                return;
            }
            banners = Parse(catalogue.text);
            initialized = true;
        }

        public static List<Banner> Parse(string json)
        {
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
            options.Converters.Add(new JsonStringEnumConverter());
            options.Converters.Add(new TypeConverter());
            List<Banner> result = new List<Banner>();
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                foreach (JsonElement entry in document.RootElement.GetProperty("banners").EnumerateArray())
                {
                    MHxPromo.Type type = MHxPromo.Type.Parse(entry.GetProperty("type").GetString());
                    if (type == null)
                    {
                        Debug.LogWarning("BannerManager: unknown banner type in " + entry);
                        continue;
                    }
                    result.Add((Banner)entry.Deserialize(BannerClass(type), options));
                }
            }
            return result;
        }

        static Type BannerClass(MHxPromo.Type type)
        {
            if (type == MHxPromo.Type.APPLOVIN_INTERSTITIAL)
            {
                return typeof(AppLovinBanner);
            }
            if (type == MHxPromo.Type.ADMOB_INTERSTITIAL)
            {
                return typeof(AdMobInterstitial);
            }
            if (type == MHxPromo.Type.FAN_INTERSTITIAL)
            {
                return typeof(AdFANInterstitial);
            }
            return typeof(MHBanner);
        }

        /// <summary>
        /// The banners of the types asked for that may show in the zone now: a chance above zero,
        /// their condition met, and showable (in their dates, with a version for the orientation).
        /// </summary>
        public List<Banner> GetValidBanners(global::MHxPromo.PlacementZone placementZone, Predicate<MHxPromo.Type> ofType)
        {
            MHBannerVersion.Orientation orientation = GetOrientation();
            return banners.FindAll(b => ofType(b.type) && b.chance > 0 && b.condition.IsMet(placementZone) && b.CanShow(orientation));
        }

        /// <summary>
        /// One of the banners at random, each with odds in proportion to its chance; null from none.
        /// </summary>
        public static Banner PickWeighted(List<Banner> candidates)
        {
            int total = 0;
            foreach (Banner banner in candidates)
            {
                total += banner.chance;
            }
            int roll = UnityEngine.Random.Range(0, total);
            foreach (Banner banner in candidates)
            {
                roll -= banner.chance;
                if (roll < 0)
                {
                    return banner;
                }
            }
            return null;
        }
    }
}
