// Stand-in for the Firebase Realtime Database SDK: an immutable view of one node of the tree.
using System.Text.Json;

namespace Firebase.Database
{
    public sealed class DataSnapshot
    {
        internal DataSnapshot(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }

        public object Value { get; private set; }

        public bool Exists
        {
            get { return Value != null; }
        }

        public DataSnapshot Child(string path)
        {
            string[] segments = FirebaseDatabase.SplitPath(path);
            return new DataSnapshot(segments.Length == 0 ? Key : segments[segments.Length - 1], FirebaseDatabase.Get(Value, segments));
        }

        public string GetRawJsonValue()
        {
            return Value == null ? null : JsonSerializer.Serialize(Value);
        }

        public override string ToString()
        {
            return "DataSnapshot { key = " + Key + ", value = " + (GetRawJsonValue() ?? "null") + " }";
        }
    }
}
