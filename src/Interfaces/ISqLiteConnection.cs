/*
 * Abstracts getting sync and async SQLite connections, closing the connection, and deleting the
 * database.
 */
namespace TalriTra.Interfaces
{
    public interface ISqLiteConnection
    {
        void CloseConnection();

        SQLite.SQLiteConnection GetConnection();

        SQLite.SQLiteAsyncConnection GetAsyncConnection();

        void DeleteDatabase();
    }
}
