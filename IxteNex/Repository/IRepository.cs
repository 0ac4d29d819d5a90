using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxteNex.Repository
{
    /// <summary>
    /// Defines methods for performing CRUD operations on a list of an entity and saving chnages to the database
    /// </summary>
    /// <typeparam name="TModel">Entity class</typeparam>
    public interface IRepository<TModel> : IDisposable
    {
        /// <summary>
        /// Attaches the given document paths to the model and returns the updated model.
        /// </summary>
        Task<TModel> UploadDocuments( TModel model, IEnumerable<string> documents );
        Task<TModel> FetchDocumentList( TModel model );
        /// <summary>
        /// Returns the raw bytes of the file at the given path.
        /// </summary>
        Task<byte[]> DownloadDocument( string filepath );
        Task<TModel> DeleteDocument( TModel model, string filePath );
        /// <summary>
        /// Creates an element in the attached list in the entity
        /// </summary>
        /// <param name="model">Entity to add to</param>
        /// <returns>Async task of method</returns>
        Task<TModel> CreateAsync(TModel model);

        /// <summary>
        /// Updates an element in the attached list in the entity
        /// </summary>
        /// <param name="model">Entity to modify</param>
        /// <returns>Asynch task of method</returns>
        Task<TModel> UpdateAsync(TModel model);
        /// <summary>
        /// Query the database by id
        /// </summary>
        /// <param name="id">Id of the entity</param>
        /// <returns>Async task of the method</returns>
        Task<TModel> FindByID(string id);
        /// <summary>
        /// Deletes an entity in the attached list to the entity
        /// </summary>
        /// <param name="id">Id of the entity to be deleted</param>
        /// <returns>Async task ofthe method</returns>
        Task<bool> DeleteAsync(Guid id);
        /// <summary>
        /// Get all the entities in the attached list
        /// </summary>
        /// <param name="id">Id of the customer</param>
        /// <returns>IEnumerable of the TModel</returns>
        Task<IEnumerable<TModel>> GetAllAsync(string id);
    }
}
