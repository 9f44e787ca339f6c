// Stand-in for the SimpleJSON library: what a missing index or key reads as; assigning to it attaches it.
using System.IO;

namespace SimpleJSON
{
    public class JSONLazyCreator : JSONNode
    {
        private JSONNode _parent;
        private readonly string _key;

        public JSONLazyCreator(JSONNode aParent)
        {
            _parent = aParent;
        }

        public JSONLazyCreator(JSONNode aParent, string aKey)
        {
            _parent = aParent;
            _key = aKey;
        }

        private void Set(JSONNode aVal)
        {
            if (_parent == null)
            {
                return;
            }
            _parent.Add(_key, aVal);
            _parent = null;
        }

        public override JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(this); }
            set
            {
                var array = new JSONArray();
                array.Add(value);
                Set(array);
            }
        }

        public override JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(this, aKey); }
            set
            {
                var obj = new JSONObject();
                obj.Add(aKey, value);
                Set(obj);
            }
        }

        public override void Add(string aKey, JSONNode aItem)
        {
            if (aKey == null)
            {
                var array = new JSONArray();
                array.Add(aItem);
                Set(array);
            }
            else
            {
                var obj = new JSONObject();
                obj.Add(aKey, aItem);
                Set(obj);
            }
        }

        public override string Value
        {
            get { return string.Empty; }
            set { Set(new JSONString(value)); }
        }

        public override int AsInt
        {
            get { return 0; }
            set { Set(new JSONNumber(value)); }
        }

        public override double AsDouble
        {
            get { return 0.0; }
            set { Set(new JSONNumber(value)); }
        }

        public override string ToString()
        {
            return string.Empty;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write(NullTag);
        }
    }
}
