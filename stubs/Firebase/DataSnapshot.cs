// Stand-in for the Firebase Realtime Database SDK: an immutable view of one node of the tree.
using System.Collections.Generic;
using System.Globalization;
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

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (Value is Dictionary<string, object> map)
                {
                    foreach (KeyValuePair<string, object> entry in map)
                    {
                        yield return new DataSnapshot(entry.Key, entry.Value);
                    }
                }
                else if (Value is List<object> list)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i] != null)
                        {
                            yield return new DataSnapshot(i.ToString(CultureInfo.InvariantCulture), list[i]);
                        }
                    }
                }
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] segments = FirebaseDatabase.SplitPath(path);
            return new DataSnapshot(segments.Length == 0 ? Key : segments[segments.Length - 1], FirebaseDatabase.Get(Value, segments));
        }

        public bool HasChild(string path)
        {
            return Child(path).Exists;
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
