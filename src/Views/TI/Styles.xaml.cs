/*
 * Defines a resource dictionary whose entries come from its compiled XAML markup at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace TalriTra.Views.TI
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the markup's entries; without this call the dictionary would stay empty.
            InitializeComponent();
        }
    }
}
