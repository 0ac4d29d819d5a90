/*
 * Declares a public class that has no fields, methods or other members.
 */
using IxteNex.RealtimeDataModel;
using IxteNex.RealtimeRepository;
using Firebase.Database;
using Firebase.Database.Query;

namespace IxmeNex.Repository.FirebaseRealTime
{
    public class BusPriceRealtimeRepository
    {

    }
}
