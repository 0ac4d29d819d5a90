using IxteNex.RealtimeDataModel;

namespace IxteNex.RealtimeRepository
{
    /// <summary>
    /// The orders offered to riders, as held in the realtime store.
    /// </summary>
    public interface IOrderRealtimeRepository : IRealtimeRepository<TemporaryOrder>
    {
    }
}
