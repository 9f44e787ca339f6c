// Stand-in for the SimpleJSON library: the node base class that JSONArray derives from.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        internal const byte ObjectTag = 2;
        internal const byte StringTag = 3;
        internal const byte NumberTag = 4;
        internal const byte BoolTag = 5;
        internal const byte NullTag = 6;

        public virtual JSONNode this[int aIndex]
        {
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
            set { }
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
            set { Value = value.ToString(CultureInfo.InvariantCulture); }
        }

        public virtual double AsDouble
        {
            get
            {
                double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d);
                return d;
            }
            set { Value = value.ToString("R", CultureInfo.InvariantCulture); }
        }

        public abstract override string ToString();

        public virtual string ToString(string aPrefix)
        {
            return ToString();
        }

        public virtual string ToJSON(int prefix)
        {
            return ToString();
        }

        public abstract void Serialize(BinaryWriter aWriter);

        internal static string Escape(string text)
        {
            var sb = new StringBuilder(text.Length + 2);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
    }
}
