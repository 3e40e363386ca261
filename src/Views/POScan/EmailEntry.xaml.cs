/*
 * Backs a Xamarin.Forms content view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POScan
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailEntry : ContentView
    {
        public EmailEntry()
        {
            // Builds the controls declared in the XAML, without which the view would stay empty.
            InitializeComponent();
        }

    }
}
