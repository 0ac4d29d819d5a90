using System.Threading.Tasks;
using IxteNex.Users;

namespace IxteNex.Repository
{
    /// <summary>
    /// The list of riders each business owner runs, keyed by the owner's id.
    /// </summary>
    public interface IBusinessOwnerRidersRepository
    {
        Task<BusinessOwnerDrivers> CreateAsync(BusinessOwnerDrivers model);
        /// <summary>
        /// Replaces the stored rider list of the owner with the model's.
        /// </summary>
        Task<BusinessOwnerDrivers> UpdateAsync(BusinessOwnerDrivers model);
        Task<BusinessOwnerDrivers> FindByID(string id);
        Task<byte[]> DownloadDocument(string filepath);
    }
}
