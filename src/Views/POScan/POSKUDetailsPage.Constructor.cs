/*
 * Creates the page, building its layout from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POSKUDetailsPage : ContentPage
    {
        public POSKUDetailsPage()
        {
            // Creates the controls declared in XAML and assigns the named fields.
            InitializeComponent();
        }
    }
}
