/*
 * Fills this dictionary in code with string entries and control styles, whose colors follow keys
 * by DynamicResource and whose fonts resolve once through GetStaticResource.
 */
using TalriTra.Controls;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.Views.TO
{
    public partial class Styles : ResourceDictionary
    {
        private void InitializeComponent()
        {
            Color transparent = Color.Transparent;
            double lineHeight = Device.RuntimePlatform == Device.iOS ? -1d : 1.5d;

            Add("Transparent", transparent);
            Add("Back", "\uE709");
            Add("Search", "\uE705");
            Add("Menu", "\uE719");
            Add("VoiceCall", "\uE71C");
            Add("VideoCall", "\uE721");
            Add("Settings", "\uE715");
            Add("Camera", "\uE713");
            Add("Attachment", "\uE71E");
            Add("Send", "\uE71F");
            Add("Sent", "\uE717");
            Add("Received", "\uE71B");
            Add("Viewed", "\uE71B");
            Add("New", "\uE720");
            Add("Audio", "\uE722");
            Add("Photo", "\uE71D");
            Add("Video", "\uE718");
            Add("Contact", "\uE723");
            Add("Available", "\uE720");
            Add("Next", "\uE71A");
            Add("Mail", "\uE725");
            Add("Notification", "\uE700");
            Add("Help", "\uE72C");
            Add("Edit", "\uE727");
            Add("PhoneFill", "\uE72A");

            var navigationBarButtonStyle = new Style(typeof(SfButton));
            navigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 18d });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 38d });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 38d });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4d) });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.PaddingProperty, Value = new Thickness(0d) });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 0d });
            navigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            Add("NavigationBarButtonStyle", navigationBarButtonStyle);

            var swipeTemplateBorderStyle = new Style(typeof(SfButton));
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 32d });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 32d });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = Color.Transparent });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 0d });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(16d) });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
            Add("SwipeTemplateBorderStyle", swipeTemplateBorderStyle);

            var swipeTemplateButtonStyle = new Style(typeof(Label));
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("PrimaryGradient") });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            Add("SwipeTemplateButtonStyle", swipeTemplateButtonStyle);

            var chatSearchEntryStyle = new Style(typeof(BorderlessEntry));
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 16d });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done });
            Add("ChatSearchEntryStyle", chatSearchEntryStyle);

            var sfBorderStyle = new Style(typeof(SfBorder));
            sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
            sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent });
            sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(25d) });
            sfBorderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Add("SfBorderStyle", sfBorderStyle);

            var profileBorderStyle = new Style(typeof(SfBorder));
            profileBorderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            profileBorderStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            profileBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d });
            profileBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-White") });
            profileBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20d) });
            Add("ProfileBorderStyle", profileBorderStyle);

            var messageIconStyle = new Style(typeof(Label));
            messageIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
            messageIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            messageIconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            messageIconStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
            messageIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            messageIconStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            Add("MessageIconStyle", messageIconStyle);

            var messageTextStyle = new Style(typeof(Label));
            messageTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-800") });
            messageTextStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            messageTextStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
            messageTextStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            messageTextStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            messageTextStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Medium") });
            Add("MessageTextStyle", messageTextStyle);

            var timeTextStyle = new Style(typeof(Label));
            timeTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-700") });
            timeTextStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            timeTextStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
            timeTextStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            timeTextStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            timeTextStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Regular") });
            Add("TimeTextStyle", timeTextStyle);

            var iconButtonStyle = new Style(typeof(SfButton));
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = transparent });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 18d });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
            iconButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d });
            Add("IconButtonStyle", iconButtonStyle);

            var notificationIconStyle = new Style(typeof(Label));
            notificationIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
            notificationIconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            notificationIconStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            notificationIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            notificationIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            Add("NotificationIconStyle", notificationIconStyle);

            var chatMessageEditorStyle = new Style(typeof(BorderlessEditor));
            chatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = new DynamicResource("Gray-900") });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = 14d });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d, 0d) });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
            Add("ChatMessageEditorStyle", chatMessageEditorStyle);

            var profileLabelStyle = new Style(typeof(Label));
            profileLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Medium") });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-900") });
            profileLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            profileLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            Add("ProfileLabelStyle", profileLabelStyle);

            var profileIconLabelStyle = new Style(typeof(Label));
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            profileIconLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            profileIconLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            Add("ProfileIconLabelStyle", profileIconLabelStyle);

            var separatorStyle = new Style(typeof(BoxView));
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("Gray-200") });
            Add("SeparatorStyle", separatorStyle);

            var gradientBrush = new SfLinearGradientBrush
            {
                StartPoint = new Point(0d, 0d),
                EndPoint = new Point(1d, 1d)
            };
            var startStop = new SfGradientStop { Offset = 0d };
            ((IDynamicResourceHandler)startStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryColor");
            gradientBrush.GradientStops.Add(startStop);
            var endStop = new SfGradientStop { Offset = 1d };
            ((IDynamicResourceHandler)endStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryGradient");
            gradientBrush.GradientStops.Add(endStop);

            var gradientViewStyle = new Style(typeof(SfGradientView));
            gradientViewStyle.Setters.Add(new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientBrush });
            Add("GradientViewStyle", gradientViewStyle);
        }

        private object GetStaticResource(string key)
        {
            // Looks in this dictionary first, then application resources, so keys like FontIcons
            // must already exist in one of them before the styles are built.
            if (TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
