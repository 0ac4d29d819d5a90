// Stands in for the Firebase Realtime Database that the FirebaseDatabase.net client talks to: one
// JSON tree per database URL, in memory, shared by every FirebaseClient of the process. Values are
// serialised with Newtonsoft.Json, so [JsonProperty] names are the stored keys.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    internal class Database
    {
        private static readonly Dictionary<string, Database> Databases = new Dictionary<string, Database>();

        // Like the real database, a null value is not stored.
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        private readonly JObject root = new JObject();
        private readonly List<Watcher> watchers = new List<Watcher>();

        internal static Database For(string url)
        {
            lock (Databases)
            {
                url = url.TrimEnd('/');
                if (!Databases.TryGetValue(url, out var database))
                    Databases[url] = database = new Database();
                return database;
            }
        }

        internal static string NewKey() => "-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// The children of the node at path, those whose orderBy key holds equalTo when orderBy is given.
        /// </summary>
        internal List<FirebaseObject<T>> Children<T>(string path, string orderBy, string equalTo)
        {
            lock (root)
                return (Node(Keys(path), false)?.Properties() ?? Enumerable.Empty<JProperty>())
                    .Where(p => orderBy == null || (p.Value as JObject)?[orderBy] is JValue v && Equals(v.Value, equalTo))
                    .Select(p => new FirebaseObject<T>(p.Name, p.Value.ToObject<T>(Serializer)))
                    .ToList();
        }

        /// <summary>
        /// Replaces the value at path (null deletes it), or with merge replaces only the children
        /// the value names; then tells every watcher what changed.
        /// </summary>
        internal void Write(string path, JToken value, bool merge)
        {
            var keys = Keys(path);
            lock (root)
            {
                if (merge)
                    foreach (var child in ((JObject)value).Properties().ToList())
                        Set(keys.Append(child.Name).ToArray(), child.Value);
                else
                    Set(keys, value);
                foreach (var watcher in watchers.ToList())
                    watcher.Notify(Node(watcher.Keys, false));
            }
        }

        /// <summary>
        /// Calls onChild with each child of the node at path, then with each child added or changed
        /// and with null for each child deleted, until the result is disposed. Calls are made while
        /// the tree is locked, in the order of the writes.
        /// </summary>
        internal IDisposable Watch(string path, Action<string, JToken> onChild)
        {
            lock (root)
            {
                var watcher = new Watcher(this, Keys(path), onChild);
                watchers.Add(watcher);
                watcher.Notify(Node(watcher.Keys, false));
                return watcher;
            }
        }

        private static string[] Keys(string path) => path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        private JObject Node(IEnumerable<string> keys, bool create)
        {
            var node = root;
            foreach (var key in keys)
            {
                if (!(node[key] is JObject next))
                {
                    if (!create)
                        return null;
                    node[key] = next = new JObject();
                }
                node = next;
            }
            return node;
        }

        private void Set(string[] keys, JToken value)
        {
            var delete = value == null || value.Type == JTokenType.Null || value is JObject o && !o.HasValues;
            var parent = Node(keys.Take(keys.Length - 1), !delete);
            if (parent == null)
                return;
            if (delete)
                parent.Remove(keys.Last());
            else
                parent[keys.Last()] = value.DeepClone();
        }

        private class Watcher : IDisposable
        {
            private readonly Database database;
            private readonly Action<string, JToken> onChild;
            private JObject seen = new JObject();

            internal Watcher(Database database, string[] keys, Action<string, JToken> onChild)
            {
                this.database = database;
                Keys = keys;
                this.onChild = onChild;
            }

            internal string[] Keys { get; }

            internal void Notify(JObject node)
            {
                var last = seen;
                seen = (JObject)node?.DeepClone() ?? new JObject();
                foreach (var child in seen.Properties().Where(p => !JToken.DeepEquals(last[p.Name], p.Value)).ToList())
                    onChild(child.Name, child.Value);
                foreach (var child in last.Properties().Where(p => seen[p.Name] == null).ToList())
                    onChild(child.Name, null);
            }

            public void Dispose()
            {
                lock (database.root)
                    database.watchers.Remove(this);
            }
        }
    }
}
