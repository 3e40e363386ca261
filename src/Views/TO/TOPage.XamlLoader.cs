/*
 * Builds the page's visual tree from its XAML markup at runtime, then looks up the named elements
 * it needs and stores them in members so the page's other code can reach the entry, images, list
 * and busy indicator directly.
 */
#pragma warning disable CS1591

#pragma warning disable 0169
#pragma warning disable 0414
namespace TalriTra.Views.TO {
    
    
    /// <summary>
    /// TOPage
    /// </summary>
    public partial class TOPage : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void __InitComponentRuntime() {
            // This must run before the lookups below, because loading the markup is what creates
            // the elements and registers their names.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(TOPage));
            // Each lookup matches the element's name in markup by exact string, so renaming an
            // element there means changing its string here too.
            ItemCount = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "ItemCount");
            Scantxt = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalriTra.Renderers.CustomEntry>(this, "Scantxt");
            Key = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "Key");
            scanImage = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "scanImage");
            Location = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Image>(this, "Location");
            busyindicatorLogin = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Syncfusion.SfBusyIndicator.XForms.SfBusyIndicator>(this, "busyindicatorLogin");
            list = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "list");
        }
    }
}
