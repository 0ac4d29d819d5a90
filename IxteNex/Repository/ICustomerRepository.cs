/*
 * Declares customer storage through the generic IRepository contract, adding nothing of its own.
 */
using IxteNex.Users;

namespace IxteNex.Repository
{
    public interface ICustomerRepository : IRepository<Customer>
    {
    }
}
