// Stand-in for the SimpleJSON library: the object node, a string-to-node map.
using System.Collections.Generic;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        private readonly Dictionary<string, JSONNode> _items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string aKey]
        {
            get
            {
                if (aKey != null && _items.TryGetValue(aKey, out JSONNode node))
                {
                    return node;
                }
                return new JSONLazyCreator(this, aKey);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            aKey = aKey ?? string.Empty;
            // A null key overwrites the empty key, where SimpleJSON makes a unique one; Count also
            // stays zero here.
            _items[aKey] = aItem ?? new JSONNull();
        }
    }
}
