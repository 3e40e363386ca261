/*
 * Resource dictionary whose entries come from its compiled XAML markup, loaded when an instance is
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TOWithIndent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    [XamlFilePath("Views\\TOWithIndent\\Styles.xaml")]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Fills this dictionary from the markup; without this call the instance has no
            // entries.
            InitializeComponent();
        }
    }
}
