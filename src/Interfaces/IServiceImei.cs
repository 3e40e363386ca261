/*
 * Declares one operation, GetImei, whose implementations return the value as a string.
 */
namespace TalriTra.Interfaces
{
    public interface IServiceImei
    {
        string GetImei();
    }
}
