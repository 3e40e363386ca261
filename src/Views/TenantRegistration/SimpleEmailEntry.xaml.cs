/*
 * A XAML content view, compiled at build time, with all members kept from linker trimming.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TenantRegistration
{
    [Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SimpleEmailEntry : Xamarin.Forms.ContentView
    {
        public SimpleEmailEntry()
        {
            // Builds the controls declared in the XAML markup; nothing else is set up here.
            InitializeComponent();
        }
    }
}
