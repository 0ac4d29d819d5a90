using IxteNex.RealtimeDataModel;

namespace IxteNex.RealtimeRepository
{
    /// <summary>
    /// Riders' live positions and status in the realtime store.
    /// </summary>
    public interface IRiderRealtimeRepository : IRealtimeRepository<RiderRealtimeData>
    {
    }
}
