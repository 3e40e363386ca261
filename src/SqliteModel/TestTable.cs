/*
 * Holds only a first and last name, with no key and no logic.
 */
namespace TalriTra.SqliteModel
{
    public class TestTable
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
