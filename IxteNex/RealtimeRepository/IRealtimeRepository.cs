/*
 * Generic contract for realtime data access over a model type; every call takes an id token, and
 * the repository is disposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxteNex.RealtimeRepository
{
    public interface IRealtimeRepository<TModel> : IDisposable
    {
        Task<IEnumerable<TModel>> CreateMultipleAsync(List<TModel> model, string idtoken);
        Task<TModel> CreateAsync(TModel model, string idtoken);
        Task<TModel> UpdateAsync(TModel model, string idtoken);
        Task<TModel> GetAsync(TModel model, string idtoken);
        /// <summary>
        /// Unlike the other members, this one is void and not a Task, so callers cannot await it or
        /// receive a value.
        /// </summary>
        void GetbyOrderId(TModel model, string idtoken);
        Task<IEnumerable<TModel>> GetAllAsync(TModel model, string idtoken);
        Task<IEnumerable<TModel>> GetById(TModel model, string idtoken);
        Task DeleteAsync(TModel model, string idToken);
    }
}
