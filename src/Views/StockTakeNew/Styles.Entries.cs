/*
 * Builds a resource dictionary in code. It registers icon glyph strings and a transparent color,
 * then named styles for buttons, labels, entries, borders and a gradient view. Font values are
 * looked up first here, then in application resources.
 */
namespace TalriTra.Views.StockTakeNew {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using TalriTra.Controls;
    using Syncfusion.XForms.Border;
    using Syncfusion.XForms.Buttons;
    using Syncfusion.XForms.Graphics;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;

    public partial class Styles : ResourceDictionary {

        /// <summary>
        /// "Transparent" must be added before the styles, since the icon button style reads it back
        /// through the lookup.
        /// </summary>
        private void InitializeComponent() {
            Color transparent = Color.Transparent;
            string back = "\ue709";
            string search = "\ue705";
            string menu = "\ue719";
            string voicecall = "\ue71c";
            string videocall = "\ue721";
            string settings = "\ue715";
            string camera = "\ue713";
            string attachment = "\ue71e";
            string send = "\ue71f";
            string sent = "\ue717";
            string received = "\ue71b";
            string viewed = "\ue71b";
            string newId = "\ue720";
            string audio = "\ue722";
            string photo = "\ue71d";
            string video = "\ue718";
            string contact = "\ue723";
            string available = "\ue720";
            string next = "\ue71a";
            string mail = "\ue725";
            string notification = "\ue700";
            string help = "\ue72c";
            string edit = "\ue727";
            string phonefill = "\ue72a";

            Add("Transparent", transparent);
            Add("Back", back);
            Add("Search", search);
            Add("Menu", menu);
            Add("VoiceCall", voicecall);
            Add("VideoCall", videocall);
            Add("Settings", settings);
            Add("Camera", camera);
            Add("Attachment", attachment);
            Add("Send", send);
            Add("Sent", sent);
            Add("Received", received);
            Add("Viewed", viewed);
            Add("New", newId);
            Add("Audio", audio);
            Add("Photo", photo);
            Add("Video", video);
            Add("Contact", contact);
            Add("Available", available);
            Add("Next", next);
            Add("Mail", mail);
            Add("Notification", notification);
            Add("Help", help);
            Add("Edit", edit);
            Add("PhoneFill", phonefill);

            double lineHeight = Device.RuntimePlatform == Device.iOS ? -1d : 1.5d;

            Style navigationBarButtonStyle = new Style(typeof(SfButton));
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

            Style swipeTemplateBorderStyle = new Style(typeof(SfButton));
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 32d });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 32d });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = Color.Transparent });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 0d });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(16d) });
            swipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
            Add("SwipeTemplateBorderStyle", swipeTemplateBorderStyle);

            Style swipeTemplateButtonStyle = new Style(typeof(Label));
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("PrimaryGradient") });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            swipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            Add("SwipeTemplateButtonStyle", swipeTemplateButtonStyle);

            Style chatSearchEntryStyle = new Style(typeof(BorderlessEntry));
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 16d });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            chatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done });
            Add("ChatSearchEntryStyle", chatSearchEntryStyle);

            Style sfBorderStyle = new Style(typeof(SfBorder));
            sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
            sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent });
            sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(25d) });
            sfBorderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Add("SfBorderStyle", sfBorderStyle);

            Style profileBorderStyle = new Style(typeof(SfBorder));
            profileBorderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            profileBorderStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            profileBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d });
            profileBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-White") });
            profileBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20d) });
            Add("ProfileBorderStyle", profileBorderStyle);

            Style messageIconStyle = new Style(typeof(Label));
            messageIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
            messageIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            messageIconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            messageIconStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
            messageIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            messageIconStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            Add("MessageIconStyle", messageIconStyle);

            Style messageTextStyle = new Style(typeof(Label));
            messageTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-800") });
            messageTextStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            messageTextStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
            messageTextStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            messageTextStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            messageTextStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Medium") });
            Add("MessageTextStyle", messageTextStyle);

            Style timeTextStyle = new Style(typeof(Label));
            timeTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-700") });
            timeTextStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            timeTextStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
            timeTextStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            timeTextStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            timeTextStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Regular") });
            Add("TimeTextStyle", timeTextStyle);

            Style iconButtonStyle = new Style(typeof(SfButton));
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = GetStaticResource("Transparent") });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 18d });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            iconButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
            iconButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d });
            Add("IconButtonStyle", iconButtonStyle);

            Style notificationIconStyle = new Style(typeof(Label));
            notificationIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
            notificationIconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
            notificationIconStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
            notificationIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            notificationIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            Add("NotificationIconStyle", notificationIconStyle);

            Style chatMessageEditorStyle = new Style(typeof(BorderlessEditor));
            chatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = new DynamicResource("Gray-900") });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = 14d });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d, 0d) });
            chatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
            Add("ChatMessageEditorStyle", chatMessageEditorStyle);

            Style profileLabelStyle = new Style(typeof(Label));
            profileLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Medium") });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-900") });
            profileLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            profileLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            profileLabelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = lineHeight });
            Add("ProfileLabelStyle", profileLabelStyle);

            Style profileIconLabelStyle = new Style(typeof(Label));
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
            profileIconLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            profileIconLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            profileIconLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
            Add("ProfileIconLabelStyle", profileIconLabelStyle);

            Style separatorStyle = new Style(typeof(BoxView));
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
            separatorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("Gray-200") });
            Add("SeparatorStyle", separatorStyle);

            SfLinearGradientBrush gradientBrush = new SfLinearGradientBrush();
            gradientBrush.SetValue(SfLinearGradientBrush.StartPointProperty, new Point(0d, 0d));
            gradientBrush.SetValue(SfLinearGradientBrush.EndPointProperty, new Point(1d, 1d));
            Collection<SfGradientStop> gradientStops = (Collection<SfGradientStop>)gradientBrush.GetValue(SfGradientBrush.GradientStopsProperty);

            SfGradientStop startStop = new SfGradientStop();
            startStop.SetValue(SfGradientStop.OffsetProperty, 0d);
            ((IDynamicResourceHandler)startStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryColor");
            gradientStops.Add(startStop);

            SfGradientStop endStop = new SfGradientStop();
            endStop.SetValue(SfGradientStop.OffsetProperty, 1d);
            ((IDynamicResourceHandler)endStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryGradient");
            gradientStops.Add(endStop);

            Style gradientViewStyle = new Style(typeof(SfGradientView));
            gradientViewStyle.Setters.Add(new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientBrush });
            Add("GradientViewStyle", gradientViewStyle);
        }

        private object GetStaticResource(string key) {
            object value;
            if (TryGetValue(key, out value))
                return value;
            // If neither dictionary has the key, the method throws, so a missing font key stops
            // the whole dictionary from being built.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
