// Stands in for the FirebaseDatabase.net client (Firebase.Database.FirebaseClient): instead of
// calling a Firebase Realtime Database over HTTP it reads and writes the in-memory tree that
// Database keeps for its URL.
using System;
using System.Threading.Tasks;
using Firebase.Database.Query;

namespace Firebase.Database
{
    public class FirebaseOptions
    {
        /// <summary>
        /// Gives the caller's token. No security rules are modelled, so the token is not read.
        /// </summary>
        public Func<Task<string>> AuthTokenAsyncFactory { get; set; }
    }

    public class FirebaseClient
    {
        private readonly Database database;

        public FirebaseClient(string baseUrl, FirebaseOptions options = null)
        {
            database = Database.For(baseUrl);
        }

        public ChildQuery Child(string resourceName) => new ChildQuery(database, resourceName);
    }
}
