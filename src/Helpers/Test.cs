/*
 * Groups one shared string constant, StrFont, in a static class.
 */
namespace TalriTra.Helpers
{
    public static class Test
    {
        public const string StrFont = "";
    }
}
