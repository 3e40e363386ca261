/*
 * Defines a resource dictionary whose entries come from its paired, compiled XAML markup.
 */
using Syncfusion.ListView.XForms.Control;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.StoreList
{
    [Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary
	{
		public Styles ()
		{
			// Loads the XAML-declared entries; without this call the dictionary stays empty.
			InitializeComponent ();
		}
	}
}
