/*
 * Names which text of a zone a click came from, as EnumBase members. AttachClicks assigns NONE for
 * clicks without a zone, FIRST_TEXT when the shown text is the zone's text, and SECOND_TEXT
 * otherwise. GetEnum lowercases the input, converts it through EnumBase.Parse, and returns the
 * equal member, or null if none matches.
 */
using System;
using System.Collections.Generic;

namespace CrossPromo
{
    public sealed class ZoneTextPressed : EnumBase<ZoneTextPressed, int>
    {
        public static readonly ZoneTextPressed NONE = new ZoneTextPressed(1, "none");
        public static readonly ZoneTextPressed FIRST_TEXT = new ZoneTextPressed(2, "first_text");
        public static readonly ZoneTextPressed SECOND_TEXT = new ZoneTextPressed(3, "second_text");

        public static IEnumerable<ZoneTextPressed> All
        {
            get
            {
                return EnumBase<ZoneTextPressed, int>.All;
            }
        }       

        public static ZoneTextPressed GetEnum(string str)
        {
            foreach (ZoneTextPressed e in All)
            {
                if (e == (ZoneTextPressed)str.ToLower())
                {
                    return e;
                }
            }

            return null;
        }


        public static explicit operator ZoneTextPressed(string str)
        {
            return EnumBase<ZoneTextPressed, int>.Parse(str);
        }

        public ZoneTextPressed() { }
        private ZoneTextPressed(int Value, String Name) : base(Value, Name) { }
    }
}
