/*
 * Defines a Xamarin.Forms view whose layout comes from its compiled XAML.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POList
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SimpleEmailEntry : ContentView
    {
        public SimpleEmailEntry()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
