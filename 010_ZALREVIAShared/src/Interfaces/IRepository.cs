/*
 * Generic storage contract keyed by entity type: create a table or check that it exists, then
 * insert, list, update, delete or clear rows. Every method except ClearTableAsync requires T to
 * have a parameterless constructor.
 */
using System.Linq.Expressions;

namespace ZALREVIA.Shared.Interfaces;

public interface IRepository
{
    Task<int> ClearTableAsync<T>();

    Task CreateTableAsync<T>() where T : new();

    Task<bool> TableExists<T>() where T : new();

    Task<int> DeleteAsync<T>(T entity) where T : new();

    Task<int> InsertAsync<T>(T entity) where T : new();

    Task<int> InsertRangeAsync<T>(List<T> list) where T : new();

    Task<List<T>> ListAsync<T>() where T : new();

    Task<int> UpdateAsync<T>(T entity) where T : new();

    Task<int> UpdateAllAsync<T>(IEnumerable<T> entities) where T : new();
}
