namespace TalriTra.Converters
{
    /// <summary>
    /// Shows a string as is, like StringToBadgeIconConverter.
    /// </summary>
    public class StringToMessageTypeConverter : StringToBadgeIconConverter
    {
    }
}
