/*
 * Declares promotion operations: create, update and find by id. It also covers uploading local
 * files as banners, listing and deleting them through the model, and downloading one stored file
 * by its path as bytes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxteNex.Promotion;

namespace IxteNex.Repository
{
    /// <summary>
    /// Promotions (adverts) and their banners.
    /// </summary>
    public interface IPromotionsRepository
    {
        Task<Promotions> UploadDocuments(Promotions model, IEnumerable<string> documents);
        Task<Promotions> FetchDocumentList(Promotions model);
        Task<byte[]> DownloadDocument(string filepath);
        Task<Promotions> DeleteDocument(Promotions model, string filePath);
        Task<Promotions> CreateAsync(Promotions model);
        Task<Promotions> UpdateAsync(Promotions model);
        Task<Promotions> FindByID(string id);
    }
}
