using System.Collections.Generic;
using System.Threading.Tasks;
using IxteNex.Orders;

namespace IxteNex.Repository
{
    /// <summary>
    /// Delivery orders.
    /// </summary>
    public interface IOrderRepository
    {
        Task<Order> CreateAsync(Order model);
        Task<byte[]> DownloadDocument(string filepath);
        Task<Order> UpdateAsync(Order model);
        Task<Order> FindByID(string id);
        /// <summary>
        /// Sets the order number only while the order's service charge is 10.00.
        /// </summary>
        Task UpdateItemConditionallyAsync(Order model);
        /// <summary>
        /// All orders of the customer.
        /// </summary>
        Task<IEnumerable<Order>> FetchAsync(string customerId);
    }
}
