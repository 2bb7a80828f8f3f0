using System;
using System.Globalization;

namespace Jalbelio.Framework.Modules
{
    /// <summary>
    /// A module setting: its key, the default from the code and the value the bundle gives.
    /// </summary>
    [Serializable]
    public class LorroVelProperty
    {
        public string key;
        public object defaultValue;
        public object value;

        public LorroVelProperty(string key, object defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
            this.value = defaultValue;
        }

        public string AsString
        {
            get { return Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        public int AsInt
        {
            get { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
        }

        public bool AsBool
        {
            get { return value is string ? bool.Parse((string)value) : Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
        }

        public string[] AsStringArray(string[] separators)
        {
            return AsString.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
