// Stand-in for the Firebase Realtime Database SDK: serves the JSON tree of a local file and writes nothing.
using System;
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
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                return FromJson(doc.RootElement);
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

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(_database, FirebaseDatabase.JoinPath(_path, pathString));
        }

        /// <summary>
        /// Never raised in this stub. The real reference raises it when a child under it changes on
        /// the server.
        /// </summary>
        public event EventHandler<ChildChangedEventArgs> ChildChanged;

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
            // The task is already complete when returned, and the file is read on the calling
            // thread. The real call finishes later, once the server answers.
            return Task.FromResult(new DataSnapshot(FirebaseDatabase.Get(tree, FirebaseDatabase.SplitPath(_path))));
        }

        public Task UpdateChildrenAsync(IDictionary<string, object> update)
        {
            // Keeps nothing, so a later GetValueAsync does not see this update. The real database
            // applies the update locally at once and sends it to the server.
            return Task.CompletedTask;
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
