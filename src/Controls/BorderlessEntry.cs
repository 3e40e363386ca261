using Xamarin.Forms;

namespace TalriTra.Controls
{
    /// <summary>
    /// An entry drawn without its own underline; the SfBorder around it draws the frame.
    /// </summary>
    public class BorderlessEntry : Entry
    {
    }
}
