/*
 * Declares business owner account operations: create, update and find by id. It also covers
 * uploading local files as the owner's documents, listing and deleting them through the model, and
 * downloading one by its path as bytes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxteNex.Users;

namespace IxteNex.Repository
{
    /// <summary>
    /// Business owner accounts and their documents.
    /// </summary>
    public interface IBusinessOwnersRepository
    {
        Task<BusinessOwners> UploadDocuments(BusinessOwners model, IEnumerable<string> documents);
        Task<BusinessOwners> FetchDocumentList(BusinessOwners model);
        Task<byte[]> DownloadDocument(string filepath);
        Task<BusinessOwners> DeleteDocument(BusinessOwners model, string filePath);
        Task<BusinessOwners> CreateAsync(BusinessOwners model);
        Task<BusinessOwners> UpdateAsync(BusinessOwners model);
        Task<BusinessOwners> FindByID(string id);
    }
}
