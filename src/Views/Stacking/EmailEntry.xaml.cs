/*
 * Code-behind for a content view whose layout is declared in XAML, compiled at build time and
 * built in the constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.Stacking
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailEntry : ContentView
    {
        public EmailEntry()
        {
            // Builds the child views declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
