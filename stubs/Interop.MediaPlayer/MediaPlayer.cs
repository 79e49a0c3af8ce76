// Stand-in for Windows Media Player's COM interop assembly Interop.MediaPlayer, which can't be had
// off Windows. It holds only the members that MusicPlayer calls and plays no sound: Play and Stop
// only move PlayState.
namespace MediaPlayer
{
    public enum MediaPlayState
    {
        Stopped,
        Playing
    }

    public class MediaPlayerClass
    {
        public string FileName { get; set; }

        public int Volume { get; set; }

        public MediaPlayState PlayState { get; private set; }

        public void Play()
        {
            PlayState = MediaPlayState.Playing;
        }

        public void Stop()
        {
            PlayState = MediaPlayState.Stopped;
        }
    }
}
