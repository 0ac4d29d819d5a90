// Stands in for the FirebaseDatabase.net client's queries (Firebase.Database.Query): each call
// reads or writes the in-memory tree of the client's database URL at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.Database.Query
{
    /// <summary>
    /// A path in the database, such as "TemporaryOrders/{key}".
    /// </summary>
    public class ChildQuery
    {
        private readonly Database database;
        private readonly string path;

        internal ChildQuery(Database database, string path)
        {
            this.database = database;
            this.path = path;
        }

        public ChildQuery Child(string resourceName) => new ChildQuery(database, path + "/" + resourceName);

        public OrderQuery OrderBy(string key) => new OrderQuery(database, path, key);

        public Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>() =>
            Task.FromResult<IReadOnlyCollection<FirebaseObject<T>>>(database.Children<T>(path, null, null));

        /// <summary>
        /// Stores obj under a new unique key and returns that key with obj.
        /// </summary>
        public Task<FirebaseObject<T>> PostAsync<T>(T obj)
        {
            // The key is random rather than time-ordered like Firebase's push keys, so sorting
            // children by key does not give their creation order.
            var key = Database.NewKey();
            database.Write(path + "/" + key, ToJson(obj), false);
            return Task.FromResult(new FirebaseObject<T>(key, obj));
        }

        public Task PutAsync<T>(T obj)
        {
            database.Write(path, ToJson(obj), false);
            return Task.CompletedTask;
        }

        public Task PatchAsync<T>(T obj)
        {
            database.Write(path, ToJson(obj), true);
            return Task.CompletedTask;
        }

        public Task DeleteAsync()
        {
            database.Write(path, null, false);
            return Task.CompletedTask;
        }

        public IObservable<FirebaseEvent<T>> AsObservable<T>() => new Events<T>(database, path);

        private static JToken ToJson(object obj) => JToken.FromObject(obj, Database.Serializer);

        private class Events<T> : IObservable<FirebaseEvent<T>>
        {
            private readonly Database database;
            private readonly string path;

            internal Events(Database database, string path)
            {
                this.database = database;
                this.path = path;
            }

            /// <summary>
            /// Events are raised synchronously inside the write call, on the writer's thread,
            /// unlike the library, which streams them from the server asynchronously.
            /// </summary>
            public IDisposable Subscribe(IObserver<FirebaseEvent<T>> observer) =>
                database.Watch(path, (key, value) => observer.OnNext(new FirebaseEvent<T>(key, value == null ? default : value.ToObject<T>(Database.Serializer))));
        }
    }

    /// <summary>
    /// The children of a path filtered on one stored key.
    /// </summary>
    public class OrderQuery
    {
        private readonly Database database;
        private readonly string path;
        private readonly string key;
        private readonly string value;

        internal OrderQuery(Database database, string path, string key, string value = null)
        {
            this.database = database;
            this.path = path;
            this.key = key;
            this.value = value;
        }

        public OrderQuery EqualTo(string value) => new OrderQuery(database, path, key, value);

        public Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>() =>
            Task.FromResult<IReadOnlyCollection<FirebaseObject<T>>>(database.Children<T>(path, key, value));
    }
}
