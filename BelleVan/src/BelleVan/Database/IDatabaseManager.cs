/*
 * Contract for a database manager that can report a working connection.
 */
namespace BelleVan.Database;

public interface IDatabaseManager
{
    bool CheckConnection();
}
