using Xamarin.Forms;

namespace TalriTra.Controls
{
    /// <summary>
    /// An editor drawn without its own underline.
    /// </summary>
    public class BorderlessEditor : Editor
    {
    }
}
