/*
 * Defines a resource dictionary whose entries come from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TenantRegistration
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    { 
        public Styles()
        {
            // Populates the dictionary from its XAML; skipping this call leaves it empty.
            InitializeComponent();
        }
    }
}
