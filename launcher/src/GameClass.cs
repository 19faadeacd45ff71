using UnityEngine;

public class GameClass
{
    // One game of the launcher's list, with the state of its version check.
    public class GameConfig
    {
        public string gamename;
        public string fullname;
        public string startfile;
        public string webdir;
        public string game_copyright;
        public Texture2D icon;
        public Texture2D back;

        public bool game_lock;
        public int game_status;
        public bool game_check;
        public string game_version = "0";
        public string game_newversion = "0";
        public string game_printversion = string.Empty;
    }
}
