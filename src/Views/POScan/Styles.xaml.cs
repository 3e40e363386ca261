/*
 * Backs a compiled XAML resource dictionary whose members are kept from linker trimming.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POScan
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary
	{
		public Styles()
		{
			// Loads the XAML-defined resources into this dictionary.
			InitializeComponent();
		}
	}
}
