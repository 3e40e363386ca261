using Xamarin.Forms;

namespace TalriTra.Controls
{
    /// <summary>
    /// The card behind each list row: a frame whose platform renderer draws a soft shadow.
    /// </summary>
    public class CustomShadowFrame : Frame
    {
    }
}
