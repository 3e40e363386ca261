namespace TalriTra.Controls
{
    /// <summary>
    /// Fonts of the alert dialog box controls.
    /// </summary>
    public static class AllControls
    {
        public static string AlertHeaderFont = "Montserrat-SemiBold";
        public static string AlertContentFont = "Montserrat-Regular";
        public static string AlertButtonFont = "Montserrat-SemiBold";
    }
}
