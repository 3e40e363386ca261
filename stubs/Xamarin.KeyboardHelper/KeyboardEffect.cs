// Stand-in for Xamarin.KeyboardHelper: whether an entry opens the soft keyboard when focused (off for a
// hardware scanner). The phone stand-in has no soft keyboard: it types whatever the user types.
using Xamarin.Forms;

namespace Xamarin.KeyboardHelper
{
    public static class KeyboardEffect
    {
        public static readonly BindableProperty EnableKeyboardProperty =
            BindableProperty.CreateAttached("EnableKeyboard", typeof(bool), typeof(KeyboardEffect), true);

        public static bool GetEnableKeyboard(BindableObject view) => (bool)view.GetValue(EnableKeyboardProperty);

        public static void SetEnableKeyboard(BindableObject view, bool value) => view.SetValue(EnableKeyboardProperty, value);
    }

    public class KeyboardEnableEffect : RoutingEffect
    {
        public KeyboardEnableEffect() : base("KeyboardHelper.KeyboardEnableEffect")
        {
        }
    }
}
