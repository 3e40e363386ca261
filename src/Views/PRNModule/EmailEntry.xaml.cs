/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from XAML compiled at build
 * time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.PRNModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public partial class EmailEntry: ContentView
    {
        public EmailEntry()
        {
            // Builds the child controls from the XAML markup; without this call the view renders
            // empty.
            InitializeComponent();
        }
    }
}
