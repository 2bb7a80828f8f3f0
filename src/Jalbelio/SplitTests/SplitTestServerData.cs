using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Jalbelio.SplitTests
{
    /// <summary>
    /// The split-test answer {"data":{"references":[...],"values":{...}}}: the references of the
    /// variants the user is in, and their values by key.
    /// </summary>
    public class SplitTestServerData
    {
        public List<string> allReferences = new List<string>();

        JSONNode values;
        float receivedAt;

        public SplitTestServerData(JSONNode json)
        {
            foreach (JSONNode reference in json["data"]["references"])
            {
                allReferences.Add(reference);
            }
            values = json["data"]["values"];
            receivedAt = Time.realtimeSinceStartup;
        }

        public int GetDataAgeSeconds()
        {
            return (int)(Time.realtimeSinceStartup - receivedAt);
        }

        /// <summary>
        /// The value the server gave for the key, else the default.
        /// </summary>
        public JSONNode GetValueFor(string key, string defaultValue)
        {
            JSONNode value = values[key];
            return value == null ? (JSONNode)defaultValue : value;
        }
    }
}
