/*
 * Defines five event kinds as EnumBase members: click, view, close, fail and install, with values
 * 1 to 5. GetEnum lowercases the input, converts it through the explicit string operator (which
 * calls EnumBase.Parse), and returns the member equal to the result. It returns null when the loop
 * finds no match.
 */
using System;
using System.Collections.Generic;

namespace CrossPromo
{
    public sealed class EventType : EnumBase<EventType, int>
    {
        public static readonly EventType CLICK = new EventType(1, "click");
        public static readonly EventType VIEW = new EventType(2, "view");
        public static readonly EventType CLOSE = new EventType(3, "close");
        public static readonly EventType FAIL = new EventType(4, "fail");
        public static readonly EventType INSTALL = new EventType(5, "install");

        public static IEnumerable<EventType> All
        {
            get
            {
                return EnumBase<EventType, int>.All;
            }
        }       

        public static EventType GetEnum(string str)
        {
            foreach (EventType e in All)
            {
                if (e == (EventType)str.ToLower())
                {
                    return e;
                }
            }

            return null;
        }


        public static explicit operator EventType(string str)
        {
            return EnumBase<EventType, int>.Parse(str);
        }

        public EventType() { }
        private EventType(int Value, String Name) : base(Value, Name) { }
    }
}
