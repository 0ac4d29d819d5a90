/*
 * Declares earnings storage through the generic IRepository contract, adding nothing of its own.
 */
using IxteNex.Monies;

namespace IxteNex.Repository
{
    public interface IEarningsRepository : IRepository<Earnings>
    {
    }
}
