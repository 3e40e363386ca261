/*
 * Resource dictionary whose XAML is compiled at build time; its constructor loads the theme's
 * resources from that XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Themes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        #region constructor

        public LightTheme()
        {
            InitializeComponent();
        }

        #endregion
    }
}
