namespace Launcher
{
    /// <summary>
    /// A server address of ServerInfo. No key of it is read yet.
    /// </summary>
    internal sealed class ServerAddress
    {
        public ServerAddress()
        {

        }
    }
}
