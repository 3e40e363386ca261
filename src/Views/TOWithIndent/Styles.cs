/*
 * Fills this resource dictionary in code with icon glyph strings and keyed styles. Setters carry
 * fixed values through ValueSetter or theme keys through DynamicSetter. FindStaticResource
 * searches keys added earlier here, then the application's resources.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TalriTra.Views.TOWithIndent
{
    public partial class Styles : ResourceDictionary
    {
        private void InitializeComponent()
        {
            Add("Transparent", Color.Transparent);
            Add("Back", "\ue709");
            Add("Search", "\ue705");
            Add("Menu", "\ue719");
            Add("VoiceCall", "\ue71c");
            Add("VideoCall", "\ue721");
            Add("Settings", "\ue715");
            Add("Camera", "\ue713");
            Add("Attachment", "\ue71e");
            Add("Send", "\ue71f");
            Add("Sent", "\ue717");
            Add("Received", "\ue71b");
            Add("Viewed", "\ue71b");
            Add("New", "\ue720");
            Add("Audio", "\ue722");
            Add("Photo", "\ue71d");
            Add("Video", "\ue718");
            Add("Contact", "\ue723");
            Add("Available", "\ue720");
            Add("Next", "\ue71a");
            Add("Mail", "\ue725");
            Add("Notification", "\ue700");
            Add("Help", "\ue72c");
            Add("Edit", "\ue727");
            Add("PhoneFill", "\ue72a");

            var navigationBarButtonStyle = new Style(typeof(Syncfusion.XForms.Buttons.SfButton));
            navigationBarButtonStyle.Setters.Add(DynamicSetter(Syncfusion.XForms.Buttons.SfButton.TextColorProperty, "Gray-600"));
            navigationBarButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 18d));
            navigationBarButtonStyle.Setters.Add(ValueSetter(VisualElement.WidthRequestProperty, 38d));
            navigationBarButtonStyle.Setters.Add(ValueSetter(VisualElement.HeightRequestProperty, 38d));
            navigationBarButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new Thickness(4d)));
            navigationBarButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.PaddingProperty, new Thickness(0d)));
            navigationBarButtonStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            navigationBarButtonStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.Fill));
            navigationBarButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, Color.Transparent));
            navigationBarButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.BorderWidthProperty, 0d));
            navigationBarButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, FindStaticResource("FontIcons")));
            Add("NavigationBarButtonStyle", navigationBarButtonStyle);

            var swipeTemplateBorderStyle = new Style(typeof(Syncfusion.XForms.Buttons.SfButton));
            swipeTemplateBorderStyle.Setters.Add(ValueSetter(VisualElement.HeightRequestProperty, 32d));
            swipeTemplateBorderStyle.Setters.Add(ValueSetter(VisualElement.WidthRequestProperty, 32d));
            swipeTemplateBorderStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.BorderColorProperty, Color.Transparent));
            swipeTemplateBorderStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.BorderWidthProperty, 0d));
            swipeTemplateBorderStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new Thickness(16d)));
            swipeTemplateBorderStyle.Setters.Add(DynamicSetter(Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, "Gray-White"));
            Add("SwipeTemplateBorderStyle", swipeTemplateBorderStyle);

            var swipeTemplateButtonStyle = new Style(typeof(Label));
            swipeTemplateButtonStyle.Setters.Add(ValueSetter(VisualElement.BackgroundColorProperty, Color.Transparent));
            swipeTemplateButtonStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "PrimaryGradient"));
            swipeTemplateButtonStyle.Setters.Add(ValueSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.Center));
            swipeTemplateButtonStyle.Setters.Add(ValueSetter(Label.VerticalTextAlignmentProperty, TextAlignment.Center));
            swipeTemplateButtonStyle.Setters.Add(ValueSetter(Label.FontSizeProperty, 18d));
            swipeTemplateButtonStyle.Setters.Add(ValueSetter(Label.FontFamilyProperty, FindStaticResource("FontIcons")));
            Add("SwipeTemplateButtonStyle", swipeTemplateButtonStyle);

            var chatSearchEntryStyle = new Style(typeof(TalriTra.Controls.BorderlessEntry));
            chatSearchEntryStyle.Setters.Add(DynamicSetter(Entry.PlaceholderColorProperty, "Gray-700"));
            chatSearchEntryStyle.Setters.Add(ValueSetter(VisualElement.BackgroundColorProperty, Color.Transparent));
            chatSearchEntryStyle.Setters.Add(DynamicSetter(Entry.TextColorProperty, "Gray-900"));
            chatSearchEntryStyle.Setters.Add(ValueSetter(Entry.FontSizeProperty, 16d));
            chatSearchEntryStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            chatSearchEntryStyle.Setters.Add(ValueSetter(Entry.ReturnTypeProperty, ReturnType.Done));
            Add("ChatSearchEntryStyle", chatSearchEntryStyle);

            var sfBorderStyle = new Style(typeof(Syncfusion.XForms.Border.SfBorder));
            sfBorderStyle.Setters.Add(DynamicSetter(Syncfusion.XForms.Border.SfBorder.BackgroundColorProperty, "Gray-White"));
            sfBorderStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Border.SfBorder.BorderColorProperty, Color.Transparent));
            sfBorderStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new Thickness(25d)));
            sfBorderStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
            Add("SfBorderStyle", sfBorderStyle);

            var profileBorderStyle = new Style(typeof(Syncfusion.XForms.Border.SfBorder));
            profileBorderStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
            profileBorderStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            profileBorderStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Border.SfBorder.BorderWidthProperty, 1d));
            profileBorderStyle.Setters.Add(DynamicSetter(Syncfusion.XForms.Border.SfBorder.BorderColorProperty, "Gray-White"));
            profileBorderStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new Thickness(20d)));
            Add("ProfileBorderStyle", profileBorderStyle);

            var messageIconStyle = new Style(typeof(Label));
            messageIconStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "Gray-600"));
            messageIconStyle.Setters.Add(ValueSetter(Label.FontSizeProperty, 18d));
            messageIconStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            messageIconStyle.Setters.Add(ValueSetter(Label.LineBreakModeProperty, LineBreakMode.NoWrap));
            messageIconStyle.Setters.Add(ValueSetter(Label.FontFamilyProperty, FindStaticResource("FontIcons")));
            messageIconStyle.Setters.Add(ValueSetter(Label.LineHeightProperty, PlatformLineHeight()));
            Add("MessageIconStyle", messageIconStyle);

            var messageTextStyle = new Style(typeof(Label));
            messageTextStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "Gray-800"));
            messageTextStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            messageTextStyle.Setters.Add(ValueSetter(Label.LineBreakModeProperty, LineBreakMode.TailTruncation));
            messageTextStyle.Setters.Add(ValueSetter(Label.FontSizeProperty, 12d));
            messageTextStyle.Setters.Add(ValueSetter(Label.LineHeightProperty, PlatformLineHeight()));
            messageTextStyle.Setters.Add(ValueSetter(Label.FontFamilyProperty, FindStaticResource("Montserrat-Medium")));
            Add("MessageTextStyle", messageTextStyle);

            var timeTextStyle = new Style(typeof(Label));
            timeTextStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "Gray-700"));
            timeTextStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
            timeTextStyle.Setters.Add(ValueSetter(Label.LineBreakModeProperty, LineBreakMode.NoWrap));
            timeTextStyle.Setters.Add(ValueSetter(Label.FontSizeProperty, 12d));
            timeTextStyle.Setters.Add(ValueSetter(Label.LineHeightProperty, PlatformLineHeight()));
            timeTextStyle.Setters.Add(ValueSetter(Label.FontFamilyProperty, FindStaticResource("Montserrat-Regular")));
            Add("TimeTextStyle", timeTextStyle);

            var iconButtonStyle = new Style(typeof(Syncfusion.XForms.Buttons.SfButton));
            iconButtonStyle.Setters.Add(DynamicSetter(Syncfusion.XForms.Buttons.SfButton.TextColorProperty, "Gray-600"));
            iconButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.BackgroundColorProperty, FindStaticResource("Transparent")));
            iconButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, FindStaticResource("FontIcons")));
            iconButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.FontSizeProperty, 18d));
            iconButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.HorizontalTextAlignmentProperty, TextAlignment.Center));
            iconButtonStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Buttons.SfButton.VerticalTextAlignmentProperty, TextAlignment.Center));
            iconButtonStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
            iconButtonStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            iconButtonStyle.Setters.Add(ValueSetter(VisualElement.HeightRequestProperty, 40d));
            iconButtonStyle.Setters.Add(ValueSetter(VisualElement.WidthRequestProperty, 40d));
            Add("IconButtonStyle", iconButtonStyle);

            var notificationIconStyle = new Style(typeof(Label));
            notificationIconStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "Gray-600"));
            notificationIconStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.End));
            notificationIconStyle.Setters.Add(ValueSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.End));
            notificationIconStyle.Setters.Add(ValueSetter(Label.FontSizeProperty, 18d));
            notificationIconStyle.Setters.Add(ValueSetter(Label.FontFamilyProperty, FindStaticResource("FontIcons")));
            Add("NotificationIconStyle", notificationIconStyle);

            var chatMessageEditorStyle = new Style(typeof(TalriTra.Controls.BorderlessEditor));
            chatMessageEditorStyle.Setters.Add(DynamicSetter(Editor.TextColorProperty, "Gray-900"));
            chatMessageEditorStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand));
            chatMessageEditorStyle.Setters.Add(ValueSetter(Editor.FontSizeProperty, 14d));
            chatMessageEditorStyle.Setters.Add(ValueSetter(View.MarginProperty, new Thickness(5d, 0d)));
            chatMessageEditorStyle.Setters.Add(DynamicSetter(Editor.PlaceholderColorProperty, "Gray-700"));
            Add("ChatMessageEditorStyle", chatMessageEditorStyle);

            var profileLabelStyle = new Style(typeof(Label));
            profileLabelStyle.Setters.Add(ValueSetter(Label.FontFamilyProperty, FindStaticResource("Montserrat-Medium")));
            profileLabelStyle.Setters.Add(ValueSetter(Label.FontSizeProperty, 16d));
            profileLabelStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "Gray-900"));
            profileLabelStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            profileLabelStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.Start));
            profileLabelStyle.Setters.Add(ValueSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.Start));
            profileLabelStyle.Setters.Add(ValueSetter(Label.LineHeightProperty, PlatformLineHeight()));
            Add("ProfileLabelStyle", profileLabelStyle);

            var profileIconLabelStyle = new Style(typeof(Label));
            profileIconLabelStyle.Setters.Add(DynamicSetter(Label.TextColorProperty, "Gray-600"));
            profileIconLabelStyle.Setters.Add(ValueSetter(Label.FontSizeProperty, 18d));
            profileIconLabelStyle.Setters.Add(ValueSetter(View.HorizontalOptionsProperty, LayoutOptions.Center));
            profileIconLabelStyle.Setters.Add(ValueSetter(View.VerticalOptionsProperty, LayoutOptions.Center));
            profileIconLabelStyle.Setters.Add(ValueSetter(Label.HorizontalTextAlignmentProperty, TextAlignment.Center));
            profileIconLabelStyle.Setters.Add(ValueSetter(Label.FontFamilyProperty, FindStaticResource("FontIcons")));
            Add("ProfileIconLabelStyle", profileIconLabelStyle);

            var separatorStyle = new Style(typeof(BoxView));
            separatorStyle.Setters.Add(ValueSetter(VisualElement.HeightRequestProperty, 1d));
            separatorStyle.Setters.Add(DynamicSetter(VisualElement.BackgroundColorProperty, "Gray-200"));
            Add("SeparatorStyle", separatorStyle);

            var gradientBrush = new Syncfusion.XForms.Graphics.SfLinearGradientBrush();
            gradientBrush.SetValue(Syncfusion.XForms.Graphics.SfLinearGradientBrush.StartPointProperty, new Point(0d, 0d));
            gradientBrush.SetValue(Syncfusion.XForms.Graphics.SfLinearGradientBrush.EndPointProperty, new Point(1d, 1d));
            var gradientStops = (Collection<Syncfusion.XForms.Graphics.SfGradientStop>)gradientBrush.GetValue(Syncfusion.XForms.Graphics.SfGradientBrush.GradientStopsProperty);

            var startStop = new Syncfusion.XForms.Graphics.SfGradientStop();
            startStop.SetValue(Syncfusion.XForms.Graphics.SfGradientStop.OffsetProperty, 0d);
            ((Xamarin.Forms.Internals.IDynamicResourceHandler)startStop).SetDynamicResource(Syncfusion.XForms.Graphics.SfGradientStop.ColorProperty, "PrimaryColor");
            gradientStops.Add(startStop);

            var endStop = new Syncfusion.XForms.Graphics.SfGradientStop();
            endStop.SetValue(Syncfusion.XForms.Graphics.SfGradientStop.OffsetProperty, 1d);
            ((Xamarin.Forms.Internals.IDynamicResourceHandler)endStop).SetDynamicResource(Syncfusion.XForms.Graphics.SfGradientStop.ColorProperty, "PrimaryGradient");
            gradientStops.Add(endStop);

            var gradientViewStyle = new Style(typeof(Syncfusion.XForms.Graphics.SfGradientView));
            gradientViewStyle.Setters.Add(ValueSetter(Syncfusion.XForms.Graphics.SfGradientView.BackgroundBrushProperty, gradientBrush));
            Add("GradientViewStyle", gradientViewStyle);
        }

        private static Setter ValueSetter(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        private static Setter DynamicSetter(BindableProperty property, string key)
        {
            return new Setter { Property = property, Value = new Xamarin.Forms.Internals.DynamicResource(key) };
        }

        private static double PlatformLineHeight()
        {
            // On iOS this returns -1, the Xamarin.Forms default for LineHeight; elsewhere lines
            // get 1.5 times spacing.
            return Device.RuntimePlatform == Device.iOS ? -1d : 1.5d;
        }

        private object FindStaticResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
