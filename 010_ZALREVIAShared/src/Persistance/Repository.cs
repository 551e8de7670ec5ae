/*
 * Passes each generic data call straight to one SQLite async connection, which is opened lazily on
 * first use and shared by every method. The mapping of type T decides which table a call touches,
 * so callers create a table with CreateTableAsync before reading or writing its rows.
 */
using SQLite;
using ZALREVIA.Shared.Interfaces;

namespace ZALREVIA.Shared.Persistance;

/// <summary>
/// The app's local tables in one SQLite file under the app data folder, opened on first use.
/// </summary>
public class Repository : IRepository
{
    private SQLiteAsyncConnection _connection;

    /// <summary>
    /// Built on the first call to any member and reused afterwards. The database file sits in the
    /// platform's app data folder.
    /// </summary>
    private SQLiteAsyncConnection Connection =>
        _connection ??= new SQLiteAsyncConnection(Path.Combine(FileSystem.AppDataDirectory, "zalrevia.db3"));

    public Task<int> ClearTableAsync<T>() => Connection.DeleteAllAsync<T>();

    public Task CreateTableAsync<T>() where T : new() => Connection.CreateTableAsync<T>();

    /// <summary>
    /// Asks SQLite for the columns of the table name mapped from T. An empty column list means the
    /// table does not exist yet.
    /// </summary>
    public async Task<bool> TableExists<T>() where T : new() =>
        (await Connection.GetTableInfoAsync(Connection.GetConnection().GetMapping<T>().TableName)).Count > 0;

    public Task<int> DeleteAsync<T>(T entity) where T : new() => Connection.DeleteAsync(entity);

    public Task<int> InsertAsync<T>(T entity) where T : new() => Connection.InsertAsync(entity);

    public Task<int> InsertRangeAsync<T>(List<T> list) where T : new() => Connection.InsertAllAsync(list);

    public Task<List<T>> ListAsync<T>() where T : new() => Connection.Table<T>().ToListAsync();

    public Task<int> UpdateAsync<T>(T entity) where T : new() => Connection.UpdateAsync(entity);

    public Task<int> UpdateAllAsync<T>(IEnumerable<T> entities) where T : new() => Connection.UpdateAllAsync(entities);
}
