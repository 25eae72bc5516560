// Stand-in settings, no game counterpart: the host and ports of the server stand-ins, read from Data/servers.json.
namespace Galvezo.Server
{
    public sealed class ServerSettings
    {
        public string Host { get; set; }
        public int Api { get; set; }
        public int Cache { get; set; }
        public int Assets { get; set; }
        public int Ntp { get; set; }
        public int Lobby { get; set; }
        public int Action { get; set; }
        public int Link { get; set; }

        /// <summary>http://host:port/</summary>
        public string Url(int port)
        {
            return "http://" + Host + ":" + port + "/";
        }
    }
}
