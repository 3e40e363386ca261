using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // Loads the XAML-defined styles; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
