// Stand-in for the SimpleJSON library: the value nodes (string, number, true/false, null).
using System.Globalization;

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
        }

        public override double AsDouble
        {
            get { return _data; }
        }

        public override int AsInt
        {
            get { return (int)_data; }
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
        }
    }

    /// <summary>
    /// Value stays the base's empty string here; SimpleJSON's null node reads as the text null.
    /// </summary>
    public class JSONNull : JSONNode
    {
    }
}
