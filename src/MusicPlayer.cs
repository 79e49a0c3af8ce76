/*
 * Plays one audio file at a time through a MediaPlayer.MediaPlayerClass instance whose volume
 * comes from table entry 144. Play always stops the current file first, and Stop only acts when
 * IsPlaying finds the player's state equal to table entry 136.
 */
using System;
using System.IO;

namespace Launcher
{
    internal sealed class MusicPlayer
    {
        MediaPlayer.MediaPlayerClass player;

        internal MusicPlayer()
        {

        }

        internal bool IsPlaying()
        {
            if (player != null)
                return (int)player.PlayState == IntConstants.Constant(136);

            // Without a player, the answer comes from table entry 140.
            return IntConstants.Constant(140) != 0;
        }
        internal void Play(string fileName)
        {
            Stop();

            if (!File.Exists(fileName))
                return;

            // A missing file returns before a new player is created, and errors during
            // construction or playback are swallowed.
            try
            {
                player = new MediaPlayer.MediaPlayerClass();
                player.FileName = fileName;
                player.Volume = IntConstants.Constant(144);

                player.Play();
            }
            catch (Exception)
            {

            }
        }
        internal void Stop()
        {
            if (IsPlaying())
            {
                try
                {
                    player.Stop();
                    // The field is cleared only after a successful Stop.
                    player = null;
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
