// Stands in for the FirebaseDatabase.net client's result types (FirebaseObject<T>, FirebaseEvent<T>).
namespace Firebase.Database
{
    /// <summary>
    /// One child of a node: its key and its value read back as T.
    /// </summary>
    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj)
        {
            Key = key;
            Object = obj;
        }

        public string Key { get; }

        public T Object { get; }
    }

    /// <summary>
    /// A child added or changed; Object is null when the child was deleted.
    /// </summary>
    public class FirebaseEvent<T> : FirebaseObject<T>
    {
        public FirebaseEvent(string key, T obj) : base(key, obj)
        {
        }
    }
}
