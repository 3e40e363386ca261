using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            // The dictionary's entries are built in code (Styles.xaml.cs).
            InitializeComponent();
        }
    }
}
