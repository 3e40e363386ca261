namespace TalriTra.Views.TI
{
    using System.Reflection;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	
	[global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\TI\\Styles.xaml")]
	public partial class Styles : global::Xamarin.Forms.ResourceDictionary
	{                
		/// <summary>
		/// Styles are built in code and keys added once, Add throwing on duplicates.
		/// </summary>
		private void InitializeComponent()
		{
			var Transparent = Color.Transparent;
			var Back = "\uE709";
			var Search = "\uE705";
			var Menu = "\uE719";
			var VoiceCall = "\uE71C";
			var VideoCall = "\uE721";
			var Settings = "\uE715";
			var Camera = "\uE713";
			var Attachment = "\uE71E";
			var Send = "\uE71F";
			var Sent = "\uE717";
			var Received = "\uE71B";
			var Viewed = "\uE71B";
			var New = "\uE720";
			var Audio = "\uE722";
			var Photo = "\uE71D";
			var Video = "\uE718";
			var Contact = "\uE723";
			var Available = "\uE720";
			var Next = "\uE71A";
			var Mail = "\uE725";
			var Notification = "\uE700";
			var Help = "\uE72C";
			var Edit = "\uE727";
			var PhoneFill = "\uE72A";
			var lineHeight = Device.RuntimePlatform == Device.iOS ? -1.0 : 1.5;
			var navbtn = new Style (typeof(global::Syncfusion.XForms.Buttons.SfButton)) {Setters = {new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-600") }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, Value = 18.0 }, new Setter { Property = VisualElement.WidthRequestProperty, Value = 38.0 }, new Setter { Property = VisualElement.HeightRequestProperty, Value = 38.0 }, new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new Thickness(4) }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.PaddingProperty, Value = new Thickness(0) }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, Value = Color.Transparent }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BorderWidthProperty, Value = 0.0 }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, Value = Application.Current.Resources["FontIcons"] } }};
			var swipeTemplateBorder = new Style (typeof(global::Syncfusion.XForms.Buttons.SfButton)) {Setters = {new Setter { Property = VisualElement.HeightRequestProperty, Value = 32.0 }, new Setter { Property = VisualElement.WidthRequestProperty, Value = 32.0 }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BorderColorProperty, Value = Color.Transparent }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BorderWidthProperty, Value = 0.0 }, new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new Thickness(16) }, new Setter { Property = global::Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-White") }}};
			var swipeTemplateBorderButton = new Style (typeof(Label)) {Setters = {new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent }, new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("PrimaryGradient") }, new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }, new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }, new Setter { Property = Label.FontSizeProperty, Value = 18.0 }, new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["FontIcons"] }}};
			var ChatSearchEntryLabel = new Style (typeof(TalriTra.Controls.BorderlessEntry)) {Setters = {new Setter { Property = Entry.PlaceholderColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-700") }, new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent }, new Setter { Property = Entry.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-900") }, new Setter { Property = Entry.FontSizeProperty, Value = 16.0 }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done }}};
			var sfBorderStyle = new Style (typeof(global::Syncfusion.XForms.Border.SfBorder)) {Setters = {new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BackgroundColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-White") }, new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BorderColorProperty, Value = Color.Transparent }, new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new Thickness(25) }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand }}};
			var profileBorderStyle = new Style (typeof(global::Syncfusion.XForms.Border.SfBorder)) {Setters = {new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BorderWidthProperty, Value = 1.0 }, new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.BorderColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-White") }, new Setter { Property = global::Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, Value = new Thickness(20) }}};
			var messageIconStyle = new Style (typeof(Label)) {Setters = {new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-600") }, new Setter { Property = Label.FontSizeProperty, Value = 18.0 }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap }, new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["FontIcons"] }, new Setter { Property = Label.LineHeightProperty, Value = lineHeight }}};
			var messageText = new Style (typeof(Label)) {Setters = {new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-800") }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation }, new Setter { Property = Label.FontSizeProperty, Value = 12.0 }, new Setter { Property = Label.LineHeightProperty, Value = lineHeight }, new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["Montserrat-Medium"] }}};
			var timeTextStyle = new Style (typeof(Label)) {Setters = {new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-700") }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap }, new Setter { Property = Label.FontSizeProperty, Value = 12.0 }, new Setter { Property = Label.LineHeightProperty, Value = lineHeight }, new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["Montserrat-Regular"] }}};
			var iconButtonStyle = new Style (typeof(global::Syncfusion.XForms.Buttons.SfButton)) {Setters = {new Setter { Property = Syncfusion.XForms.Buttons.SfButton.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-600") }, new Setter { Property = Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, Value = Transparent }, new Setter { Property = Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, Value = Application.Current.Resources["FontIcons"] }, new Setter { Property = Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, Value = 18.0 }, new Setter { Property = Syncfusion.XForms.Buttons.SfButton.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }, new Setter { Property = Syncfusion.XForms.Buttons.SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = VisualElement.HeightRequestProperty, Value = 40.0 }, new Setter { Property = VisualElement.WidthRequestProperty, Value = 40.0 }}};
			var notificationIconStyle = new Style (typeof(Label)) {Setters = {new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-600") }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End }, new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End }, new Setter { Property = Label.FontSizeProperty, Value = 18.0 }, new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["FontIcons"] }}};
			var chatMessageEditorStyle = new Style (typeof(TalriTra.Controls.BorderlessEditor)) {Setters = {new Setter { Property = Editor.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-900") }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand }, new Setter { Property = Editor.FontSizeProperty, Value = 14.0 }, new Setter { Property = View.MarginProperty, Value = new Thickness (5, 0) }, new Setter { Property = Editor.PlaceholderColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-700") }}};
			var profileLabelStyle = new Style (typeof(Label)) {Setters = {new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["Montserrat-Medium"] }, new Setter { Property = Label.FontSizeProperty, Value = 16.0 }, new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-900") }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start }, new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start }, new Setter { Property = Label.LineHeightProperty, Value = lineHeight }}};
			var profileIconLabelStyle = new Style (typeof(Label)) {Setters = {new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-600") }, new Setter { Property = Label.FontSizeProperty, Value = 18.0 }, new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center }, new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center }, new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["FontIcons"] }}};
			var separator = new Style (typeof(BoxView)) {Setters = {new Setter { Property = VisualElement.HeightRequestProperty, Value = 1.0 }, new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("Gray-200") }}};
			var startStop = new Syncfusion.XForms.Graphics.SfGradientStop { Offset = 0.0 };
			((Xamarin.Forms.Internals.IDynamicResourceHandler)startStop).SetDynamicResource(Syncfusion.XForms.Graphics.SfGradientStop.ColorProperty, "PrimaryColor");
			var endStop = new Syncfusion.XForms.Graphics.SfGradientStop { Offset = 1.0 };
			((Xamarin.Forms.Internals.IDynamicResourceHandler)endStop).SetDynamicResource(Syncfusion.XForms.Graphics.SfGradientStop.ColorProperty, "PrimaryGradient");
			var gradientBrush = new Syncfusion.XForms.Graphics.SfLinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 1) };
			gradientBrush.GradientStops.Add(startStop);
			gradientBrush.GradientStops.Add(endStop);
			var gradientView = new Style (typeof(Syncfusion.XForms.Graphics.SfGradientView)) {Setters = {new Setter { Property = Syncfusion.XForms.Graphics.SfGradientView.BackgroundBrushProperty, Value = gradientBrush }}};
			this.Add("Transparent", Transparent);
			this.Add("Back", Back);
			this.Add("Search", Search);
			this.Add("Menu", Menu);
			this.Add("VoiceCall", VoiceCall);
			this.Add("VideoCall", VideoCall);
			this.Add("Settings", Settings);
			this.Add("Camera", Camera);
			this.Add("Attachment", Attachment);
			this.Add("Send", Send);
			this.Add("Sent", Sent);
			this.Add("Received", Received);
			this.Add("Viewed", Viewed);
			this.Add("New", New);
			this.Add("Audio", Audio);
			this.Add("Photo", Photo);
			this.Add("Video", Video);
			this.Add("Contact", Contact);
			this.Add("Available", Available);
			this.Add("Next", Next);
			this.Add("Mail", Mail);
			this.Add("Notification", Notification);
			this.Add("Help", Help);
			this.Add("Edit", Edit);
			this.Add("PhoneFill", PhoneFill);
			this.Add("NavigationBarButtonStyle", navbtn);
			this.Add("SwipeTemplateBorderStyle", swipeTemplateBorder);
			this.Add("SwipeTemplateButtonStyle", swipeTemplateBorderButton);
			this.Add("ChatSearchEntryStyle", ChatSearchEntryLabel);
			this.Add("SfBorderStyle", sfBorderStyle);
			this.Add("ProfileBorderStyle", profileBorderStyle);
			this.Add("MessageIconStyle", messageIconStyle);
			this.Add("MessageTextStyle", messageText);
			this.Add("TimeTextStyle", timeTextStyle);
			this.Add("IconButtonStyle", iconButtonStyle);
			this.Add("NotificationIconStyle", notificationIconStyle);
			this.Add("ChatMessageEditorStyle", chatMessageEditorStyle);
			this.Add("ProfileLabelStyle", profileLabelStyle);
			this.Add("ProfileIconLabelStyle", profileIconLabelStyle);
			this.Add("SeparatorStyle", separator);
			this.Add("GradientViewStyle", gradientView);
		}
	}
}
