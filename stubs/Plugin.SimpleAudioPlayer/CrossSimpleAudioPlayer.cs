// Stand-in for Plugin.SimpleAudioPlayer: the sound is the device's, so playing tells the phone stand-in
// (a "Phone" message) that it beeped.
using System;
using System.IO;
using Xamarin.Forms;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(Stream audioStream);

        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        static readonly Lazy<ISimpleAudioPlayer> current = new Lazy<ISimpleAudioPlayer>(CreateSimpleAudioPlayer);

        public static ISimpleAudioPlayer Current => current.Value;

        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new PhoneSpeaker();

        sealed class PhoneSpeaker : ISimpleAudioPlayer
        {
            bool loaded;

            public bool Load(Stream audioStream)
            {
                if (audioStream == null)
                    throw new ArgumentNullException(nameof(audioStream));
                loaded = audioStream.Length > 0;
                return loaded;
            }

            /// <summary>
            /// This stub plays no audio; it only sends a "(beep)" message to the phone, where the
            /// plugin plays the loaded sound.
            /// </summary>
            public void Play()
            {
                if (loaded)
                    MessagingCenter.Send<object, string>(typeof(CrossSimpleAudioPlayer), "Phone", "(beep)");
            }
        }
    }
}
