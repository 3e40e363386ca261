/*
 * Holds a XAML-defined resource dictionary, compiled ahead of time, with its members kept from
 * linker removal.
 */
namespace TalriTra.Views.ShelfLabel
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Styles : Xamarin.Forms.ResourceDictionary
    {
        public Styles()
        {
            // Fills this dictionary from its paired XAML; without this call it stays empty.
            InitializeComponent();
        }
    }
}
