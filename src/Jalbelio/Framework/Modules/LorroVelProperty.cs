/*
 * Holds a keyed setting as an untyped object and converts it on each read with invariant-culture
 * Convert calls, so "1.5" parses as 1.5 whatever the device locale.
 */
using System;
using System.Globalization;

namespace Jalbelio.Framework.Modules
{
    /// <summary>
    /// A module setting: its key and its value, the default from the code until the bundle gives one.
    /// </summary>
    [Serializable]
    public class LorroVelProperty
    {
        public string key;
        public object value;

        public LorroVelProperty(string key, object defaultValue)
        {
            this.key = key;
            this.value = defaultValue;
        }

        public string AsString
        {
            get { return Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        public int AsInt
        {
            // A double is rounded to even, e.g. 2.5 gives 2, while a string such as "2.5" throws
            // FormatException, as does any non-numeric text.
            get { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
        }

        public float AsFloat
        {
            get { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }
        }

        public bool AsBool
        {
            // Accepts "true" or "false" in any case, or a number where nonzero means true; a null
            // value gives false.
            get { return Convert.ToBoolean(value, CultureInfo.InvariantCulture); }
        }

        public string[] AsStringArray(string[] separators)
        {
            // Empty pieces are dropped, e.g. "a,,b" split on "," gives two items. A null value
            // makes AsString empty and so gives an empty array.
            return AsString.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
