/*
 * Declares one parameterless operation, CloseApp, for platform implementations to supply.
 */
namespace TalriTra.Interfaces
{
    public interface IAndroidMethods
    {
        void CloseApp();
    }
}
