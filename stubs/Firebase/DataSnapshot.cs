// Stand-in for the Firebase Realtime Database SDK: an immutable view of one node of the tree.
using System.Text.Json;

namespace Firebase.Database
{
    public sealed class DataSnapshot
    {
        internal DataSnapshot(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public DataSnapshot Child(string path)
        {
            return new DataSnapshot(FirebaseDatabase.Get(Value, FirebaseDatabase.SplitPath(path)));
        }

        public string GetRawJsonValue()
        {
            return Value == null ? null : JsonSerializer.Serialize(Value);
        }
    }
}
