// Stands in for the FirebaseDatabase.net client's Firebase.Database.Offline namespace, which the
// repositories import but from which they use nothing; the namespace exists only through this type.
namespace Firebase.Database.Offline
{
    internal static class OfflineNamespace
    {
    }
}
