/*
 * Resource dictionary filled from its compiled XAML, with all members kept from linker trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.StockTake
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-declared resources into this dictionary; without this call none are
            // added.
            InitializeComponent();
        }
    }
}
