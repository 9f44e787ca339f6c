// Stand-in for the SimpleJSON library: the node base class that JSONArray derives from.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        public virtual JSONNode this[int aIndex]
        {
            // Any node here answers a missing index or key with a lazy creator, and with no
            // equality operators defined, that creator never compares equal to null as
            // SimpleJSON's does.
            get { return new JSONLazyCreator(this); }
            set { }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set { }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        public virtual void Add(string aKey, JSONNode aItem)
        {
        }

        public void Add(JSONNode aItem)
        {
            Add(null, aItem);
        }

        public virtual JSONNode Remove(int aIndex)
        {
            return null;
        }

        public virtual JSONNode Remove(JSONNode aNode)
        {
            return aNode;
        }

        public virtual int AsInt
        {
            get
            {
                if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                {
                    return i;
                }
                return (int)AsDouble;
            }
        }

        public virtual double AsDouble
        {
            get
            {
                double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d);
                return d;
            }
        }

        public virtual string ToString(string aPrefix)
        {
            return ToString();
        }

        public virtual string ToJSON(int prefix)
        {
            return ToString();
        }

        public virtual void Serialize(BinaryWriter aWriter)
        {
        }
    }
}
