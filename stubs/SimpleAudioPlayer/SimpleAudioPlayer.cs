// Replacement for Plugin.SimpleAudioPlayer (not served): the phone has no speaker here, so a sound
// that plays is printed with its size.
using System.IO;
using Headless;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(Stream audioStream);
        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer() => new SimpleAudioPlayer();
    }

    class SimpleAudioPlayer : ISimpleAudioPlayer
    {
        long _length = -1;

        public bool Load(Stream audioStream)
        {
            _length = audioStream?.Length ?? -1;
            return _length >= 0;
        }

        public void Play()
        {
            if (_length >= 0)
                Driver.Show($"[sound] {_length} bytes played");
        }
    }
}
