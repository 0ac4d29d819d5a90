/*
 * Declares rider account storage: create, update and find by id. It also covers uploading local
 * files as the rider's documents and downloading one stored document as bytes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxteNex.Users;

namespace IxteNex.Repository
{
    /// <summary>
    /// Rider accounts and their documents.
    /// </summary>
    public interface IRiderRepository
    {
        Task<Rider> UploadDocuments(Rider model, IEnumerable<string> documents);
        Task<byte[]> DownloadDocument(string filepath);
        Task<Rider> CreateAsync(Rider model);
        Task<Rider> UpdateAsync(Rider model);
        Task<Rider> FindByID(string id);
    }
}
