namespace Launcher
{
    /// <summary>
    /// The music entry of ServerInfo. No key of it is read yet.
    /// </summary>
    internal sealed class MusicInfo
    {
        public MusicInfo()
        {

        }
    }
}
