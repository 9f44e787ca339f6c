// Stand-in for the SimpleJSON library: the object node, an ordered string-to-node map.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode, IEnumerable
    {
        private readonly List<string> _keys = new List<string>();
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
            set { Add(aKey, value); }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= _keys.Count)
                {
                    return new JSONLazyCreator(this);
                }
                return _items[_keys[aIndex]];
            }
            set
            {
                if (aIndex < 0 || aIndex >= _keys.Count)
                {
                    Add(null, value);
                }
                else
                {
                    _items[_keys[aIndex]] = value ?? new JSONNull();
                }
            }
        }

        public override int Count
        {
            get { return _keys.Count; }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            aKey = aKey ?? string.Empty;
            if (!_items.ContainsKey(aKey))
            {
                _keys.Add(aKey);
            }
            _items[aKey] = aItem ?? new JSONNull();
        }

        public JSONNode Remove(string aKey)
        {
            if (aKey == null || !_items.TryGetValue(aKey, out JSONNode node))
            {
                return null;
            }
            _items.Remove(aKey);
            _keys.Remove(aKey);
            return node;
        }

        public override JSONNode Remove(int aIndex)
        {
            if (aIndex < 0 || aIndex >= _keys.Count)
            {
                return null;
            }
            return Remove(_keys[aIndex]);
        }

        public override JSONNode Remove(JSONNode aNode)
        {
            foreach (string key in _keys)
            {
                if (ReferenceEquals(_items[key], aNode))
                {
                    return Remove(key);
                }
            }
            return aNode;
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (string key in _keys)
                {
                    yield return _items[key];
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            foreach (string key in _keys)
            {
                yield return new KeyValuePair<string, JSONNode>(key, _items[key]);
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder("{ ");
            for (int i = 0; i < _keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append('"').Append(Escape(_keys[i])).Append("\": ").Append(_items[_keys[i]].ToString());
            }
            return sb.Append(" }").ToString();
        }

        public override string ToString(string aPrefix)
        {
            var sb = new StringBuilder("{ ");
            for (int i = 0; i < _keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append('\n').Append(aPrefix).Append("   \"").Append(Escape(_keys[i])).Append("\": ");
                sb.Append(_items[_keys[i]].ToString(aPrefix + "   "));
            }
            return sb.Append('\n').Append(aPrefix).Append('}').ToString();
        }

        public override string ToJSON(int prefix)
        {
            string indent = new string(' ', (prefix + 1) * 2);
            var sb = new StringBuilder("{ ");
            for (int i = 0; i < _keys.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append('\n').Append(indent).Append('"').Append(Escape(_keys[i])).Append("\": ");
                sb.Append(_items[_keys[i]].ToJSON(prefix + 1));
            }
            return sb.Append('\n').Append(indent).Append('}').ToString();
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write(ObjectTag);
            aWriter.Write(_keys.Count);
            foreach (string key in _keys)
            {
                aWriter.Write(key);
                _items[key].Serialize(aWriter);
            }
        }
    }
}
