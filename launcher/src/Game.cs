/*
 * Builds one GameConfig for each line of games.txt in Main.gamedir, with the fields split on
 * semicolons. It loads each game's icon and back textures by gamename. Every call replaces
 * gamecount and game.
 */
using System.IO;
using UnityEngine;

// The launcher's games, from games.txt beside launcher.exe: one game a line,
// gamename;fullname;startfile;webdir;copyright. Its pictures are <gamename>_icon and <gamename>_back.
public static class Game
{
    public static int gamecount;
    public static GameClass.GameConfig[] game;

    public static void LoadConfig()
    {
        string[] lines = File.ReadAllLines(Main.gamedir + "/games.txt");
        gamecount = lines.Length;
        game = new GameClass.GameConfig[gamecount];
        for (int i = 0; i < gamecount; i++)
        {
            // A line with fewer than five fields, an empty one among them, throws
            // IndexOutOfRangeException at words[1] or later.
            string[] words = lines[i].Split(';');
            GameClass.GameConfig g = new GameClass.GameConfig();
            g.gamename = words[0];
            g.fullname = words[1];
            g.startfile = words[2];
            g.webdir = words[3];
            g.game_copyright = words[4];
            // The as cast leaves icon or back null when Load finds nothing or something that is
            // not a Texture2D.
            g.icon = Resources.Load(g.gamename + "_icon") as Texture2D;
            g.back = Resources.Load(g.gamename + "_back") as Texture2D;
            game[i] = g;
        }
    }
}
