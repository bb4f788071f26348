namespace zaltanix.corebase
{
    public class GameSettings
    {
        public string SERVER_URL = "http://127.0.0.1:8480/";
        public string APP_NAME = "Super Idle Cats";
        public string APP_VERSION = "1.0.0";
        public string URL_GOOGLE_PLAY = "market://details?id=com.zaltanix.idlecats";
        // How long a frame waits for the server's answer: not at all in the game, whose frames take real time.
        public int SERVER_WAIT_MS = 0;
    }
}
