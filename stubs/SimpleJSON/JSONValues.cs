// Stand-in for the SimpleJSON library: the value nodes (string, number, true/false, null).
using System.Globalization;
using System.IO;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private string _data;

        public JSONString(string aData)
        {
            _data = aData ?? string.Empty;
        }

        public override string Value
        {
            get { return _data; }
            set { _data = value ?? string.Empty; }
        }

        public override string ToString()
        {
            return "\"" + Escape(_data) + "\"";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write(StringTag);
            aWriter.Write(_data);
        }
    }

    public class JSONNumber : JSONNode
    {
        private double _data;

        public JSONNumber(double aData)
        {
            _data = aData;
        }

        public override string Value
        {
            get { return _data.ToString("R", CultureInfo.InvariantCulture); }
            set
            {
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                {
                    _data = d;
                }
            }
        }

        public override double AsDouble
        {
            get { return _data; }
            set { _data = value; }
        }

        public override int AsInt
        {
            get { return (int)_data; }
            set { _data = value; }
        }

        public override string ToString()
        {
            return Value;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write(NumberTag);
            aWriter.Write(_data);
        }
    }

    public class JSONBool : JSONNode
    {
        private bool _data;

        public JSONBool(bool aData)
        {
            _data = aData;
        }

        public override string Value
        {
            get { return _data ? "true" : "false"; }
            set
            {
                if (bool.TryParse(value, out bool b))
                {
                    _data = b;
                }
            }
        }

        public override string ToString()
        {
            return Value;
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write(BoolTag);
            aWriter.Write(_data);
        }
    }

    public class JSONNull : JSONNode
    {
        public override string ToString()
        {
            return "null";
        }

        public override void Serialize(BinaryWriter aWriter)
        {
            aWriter.Write(NullTag);
        }
    }
}
