// Stand-in for the SimpleJSON library, written for this project: JSONNode over System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A parsed JSON value. Indexing a missing key gives a node that equals null, as JSON null does;
    /// it reads as null, 0 and false. AsArray is null unless the value is an array; enumerating gives an
    /// array's items (nothing for another value).
    /// </summary>
    public class JSONNode : IEnumerable<JSONNode>
    {
        readonly JsonElement element;
        readonly bool exists;

        JSONNode(JsonElement element, bool exists)
        {
            this.element = element;
            this.exists = exists;
        }

        public static JSONNode Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return new JSONNode(document.RootElement.Clone(), true);
            }
        }

        bool IsNull
        {
            get { return !exists || element.ValueKind == JsonValueKind.Null; }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement value;
                if (exists && element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out value))
                {
                    return new JSONNode(value, true);
                }
                return new JSONNode(default(JsonElement), false);
            }
        }

        public JSONNode AsArray
        {
            get { return exists && element.ValueKind == JsonValueKind.Array ? this : null; }
        }

        /// <summary>
        /// The value as text: a string's characters, a number's or a boolean's JSON text.
        /// </summary>
        public string Value
        {
            get
            {
                if (IsNull)
                {
                    return null;
                }
                return element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();
            }
        }

        public int AsInt
        {
            get
            {
                double number;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
            }
        }

        public bool AsBool
        {
            get
            {
                bool value;
                // Any text other than true or false gives false here, while SimpleJSON's AsBool
                // returns true for any non-empty non-boolean Value, such as 1.
                return bool.TryParse(Value, out value) && value;
            }
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            if (exists && element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in element.EnumerateArray())
                {
                    yield return new JSONNode(item, true);
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return exists ? element.GetRawText() : "";
        }

        public static implicit operator string(JSONNode node)
        {
            return ReferenceEquals(node, null) ? null : node.Value;
        }

        public static implicit operator JSONNode(string value)
        {
            return new JSONNode(JsonSerializer.SerializeToElement(value), true);
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNull;
            JSONNode node = b as JSONNode;
            bool bNull = !ReferenceEquals(node, null) ? node.IsNull : b == null;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
