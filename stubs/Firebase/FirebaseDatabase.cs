// Stand-in for the Firebase Realtime Database SDK: serves the JSON tree of a local file; updates stay in this process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        private static FirebaseDatabase _defaultInstance;

        private readonly List<KeyValuePair<string, object>> _updates = new List<KeyValuePair<string, object>>();
        private readonly Dictionary<string, EventHandler<ChildChangedEventArgs>> _childChanged = new Dictionary<string, EventHandler<ChildChangedEventArgs>>();

        public static FirebaseDatabase DefaultInstance
        {
            get { return _defaultInstance ?? (_defaultInstance = new FirebaseDatabase()); }
        }

        public DatabaseReference RootReference
        {
            get { return new DatabaseReference(this, string.Empty); }
        }

        internal static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("FIREBASE_DATABASE");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Firebase", "database.json") : path;
            }
        }

        internal object ReadTree()
        {
            object tree;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                tree = FromJson(doc.RootElement);
            }
            return ApplyUpdates(tree);
        }

        private object ApplyUpdates(object tree)
        {
            foreach (KeyValuePair<string, object> update in _updates)
            {
                tree = SetAt(tree, SplitPath(update.Key), 0, Normalize(update.Value));
            }
            return tree;
        }

        internal void Update(string basePath, IDictionary<string, object> update)
        {
            var changed = new List<string>();
            foreach (KeyValuePair<string, object> entry in update)
            {
                string path = JoinPath(basePath, entry.Key);
                _updates.Add(new KeyValuePair<string, object>(path, Normalize(entry.Value)));
                changed.Add(path);
            }
            Debug.Log("Firebase.Database UpdateChildrenAsync /" + basePath + " " + string.Join(", ", update.Keys));

            var raised = new List<KeyValuePair<string, EventHandler<ChildChangedEventArgs>>>(_childChanged);
            if (raised.Count == 0)
            {
                return;
            }
            object tree;
            try
            {
                tree = ReadTree();
            }
            catch (Exception)
            {
                tree = ApplyUpdates(null);
            }
            foreach (KeyValuePair<string, EventHandler<ChildChangedEventArgs>> listener in raised)
            {
                string[] listened = SplitPath(listener.Key);
                var children = new List<string>();
                foreach (string path in changed)
                {
                    string[] segments = SplitPath(path);
                    if (segments.Length > listened.Length && segments.Take(listened.Length).SequenceEqual(listened) && !children.Contains(segments[listened.Length]))
                    {
                        children.Add(segments[listened.Length]);
                    }
                }
                var parent = new DataSnapshot(listened.LastOrDefault(), Get(tree, listened));
                foreach (string child in children)
                {
                    DataSnapshot snapshot = parent.Child(child);
                    if (!snapshot.Exists)
                    {
                        continue;
                    }
                    listener.Value(new DatabaseReference(this, listener.Key), new ChildChangedEventArgs());
                }
            }
        }

        internal void AddChildChanged(string path, EventHandler<ChildChangedEventArgs> handler)
        {
            _childChanged.TryGetValue(path, out EventHandler<ChildChangedEventArgs> current);
            _childChanged[path] = current + handler;
        }

        internal void RemoveChildChanged(string path, EventHandler<ChildChangedEventArgs> handler)
        {
            if (_childChanged.TryGetValue(path, out EventHandler<ChildChangedEventArgs> current))
            {
                current -= handler;
                if (current == null)
                {
                    _childChanged.Remove(path);
                }
                else
                {
                    _childChanged[path] = current;
                }
            }
        }

        internal static string[] SplitPath(string path)
        {
            return (path ?? string.Empty).Split('/', StringSplitOptions.RemoveEmptyEntries);
        }

        internal static string JoinPath(string basePath, string path)
        {
            return string.Join("/", SplitPath(basePath).Concat(SplitPath(path)));
        }

        internal static object Get(object node, string[] segments)
        {
            foreach (string segment in segments)
            {
                if (node is Dictionary<string, object> map)
                {
                    map.TryGetValue(segment, out node);
                }
                else if (node is List<object> list && int.TryParse(segment, NumberStyles.None, CultureInfo.InvariantCulture, out int index) && index < list.Count)
                {
                    node = list[index];
                }
                else
                {
                    return null;
                }
            }
            return node;
        }

        private static object SetAt(object node, string[] segments, int depth, object value)
        {
            if (depth == segments.Length)
            {
                return value;
            }
            string segment = segments[depth];
            if (node is List<object> list && int.TryParse(segment, NumberStyles.None, CultureInfo.InvariantCulture, out int index) && index < list.Count)
            {
                list[index] = SetAt(list[index], segments, depth + 1, value);
                return list;
            }
            Dictionary<string, object> map = node as Dictionary<string, object>;
            if (map == null)
            {
                map = new Dictionary<string, object>();
                if (node is List<object> items)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        map[i.ToString(CultureInfo.InvariantCulture)] = items[i];
                    }
                }
            }
            map.TryGetValue(segment, out object child);
            object updated = SetAt(child, segments, depth + 1, value);
            if (updated == null)
            {
                map.Remove(segment);
            }
            else
            {
                map[segment] = updated;
            }
            return map.Count == 0 ? null : map;
        }

        private static object FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var map = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        object child = FromJson(property.Value);
                        if (child != null)
                        {
                            map[property.Name] = child;
                        }
                    }
                    return map.Count == 0 ? null : map;
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(FromJson).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.TryGetInt64(out long l) ? l : (object)element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        internal static object Normalize(object value)
        {
            switch (value)
            {
                case null:
                case string _:
                case bool _:
                case long _:
                case double _:
                    return value;
                case int _:
                case short _:
                case byte _:
                case sbyte _:
                case ushort _:
                case uint _:
                case ulong _:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case float _:
                case decimal _:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case IDictionary dictionary:
                    var map = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        object child = Normalize(entry.Value);
                        if (child != null)
                        {
                            map[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = child;
                        }
                    }
                    return map.Count == 0 ? null : map;
                case IEnumerable items:
                    return items.Cast<object>().Select(Normalize).ToList();
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public sealed class DatabaseReference
    {
        private readonly FirebaseDatabase _database;
        private readonly string _path;

        internal DatabaseReference(FirebaseDatabase database, string path)
        {
            _database = database;
            _path = path;
        }

        public string Key
        {
            get { return FirebaseDatabase.SplitPath(_path).LastOrDefault(); }
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(_database, FirebaseDatabase.JoinPath(_path, pathString));
        }

        public event EventHandler<ChildChangedEventArgs> ChildChanged
        {
            add { _database.AddChildChanged(_path, value); }
            remove { _database.RemoveChildChanged(_path, value); }
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            Debug.Log("Firebase.Database GetValueAsync /" + _path);
            object tree;
            try
            {
                tree = _database.ReadTree();
            }
            catch (Exception e)
            {
                Debug.Log("Firebase.Database read failed: " + e.Message);
                return Task.FromException<DataSnapshot>(new DatabaseException("cannot read " + FirebaseDatabase.FilePath, e));
            }
            return Task.FromResult(new DataSnapshot(Key, FirebaseDatabase.Get(tree, FirebaseDatabase.SplitPath(_path))));
        }

        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            _database.Update(_path, update);
            return Task.CompletedTask;
        }

        public override string ToString()
        {
            return "/" + _path;
        }
    }

    public sealed class DatabaseException : Exception
    {
        public DatabaseException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public sealed class ChildChangedEventArgs : EventArgs
    {
    }
}
