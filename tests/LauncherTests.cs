/*
 * Each test builds a Launcher in a temp folder, runs it against the local server, clicks through
 * its screens by drawn text and checks the printed output and the files. Two tests call launcher
 * code in this process instead: one runs its entry point directly, the other calls browser_run.
 * Install, PublishGame and OpenExample set up the example game's installed version, its server
 * archives and its selection in the list.
 */
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void StartClearsZipsAndShowsTheVersionWhileSyncing()
    {
        using (Launcher launcher = new Launcher())
        {
            // An empty zip left in the launcher folder. The test expects it to be gone by the time
            // syncing shows.
            File.WriteAllText(Path.Combine(launcher.Dir, "left.zip"), "");
            launcher.Start();
            launcher.WaitFor("VERSION 1");
            launcher.WaitFor("СИНХРОНИЗАЦИЯ ФАЙЛОВ");
            Assert.False(File.Exists(Path.Combine(launcher.Dir, "left.zip")));
        }
    }

    [Fact]
    public void DllSampleWritesTheProduct()
    {
        using (Launcher launcher = new Launcher())
        {
            launcher.Start();
            launcher.WaitFor("АВТОРИЗАЦИЯ");
            // The test expects debugdll.txt in the launcher folder, holding 15, once the login
            // screen shows.
            Assert.Equal("15", File.ReadAllText(Path.Combine(launcher.Dir, "debugdll.txt")).Trim());
        }
    }

    [Fact]
    public void NewerLauncherIsExtractedAndRestarted()
    {
        // The launcher is at version 1 and the server at version 2, so the test expects the
        // launcher to fetch update_2.zip.
        using (Launcher launcher = new Launcher("version 1", "version 2"))
        {
            // The update folder sits beside the launcher folder inside root, so Dispose removes it
            // too.
            string update = Path.Combine(launcher.Dir, "../update");
            Directory.CreateDirectory(update);
            File.WriteAllText(Path.Combine(update, "version.txt"), "version 2");
            File.WriteAllText(Path.Combine(update, "news.txt"), "news");
            launcher.Publish("update_2.zip", update);
            launcher.Start();
            launcher.WaitFor("Application.Quit");
            // The test expects the archive's files to be extracted into the launcher folder by the
            // time it quits, and the new version to show in the same output afterwards.
            Assert.Equal("news", File.ReadAllText(Path.Combine(launcher.Dir, "news.txt")));
            launcher.WaitFor("VERSION 2");
            launcher.WaitFor("АВТОРИЗАЦИЯ");
        }
    }

    [Fact]
    public void SameVersionShowsTheLogin()
    {
        using (Launcher launcher = new Launcher())
        {
            launcher.Start();
            // With equal versions, the test expects no update_ archive name in the output by the
            // time the login shows.
            Assert.DoesNotContain("update_", launcher.WaitFor("АВТОРИЗАЦИЯ"));
        }
    }

    [Fact]
    public void MissingUpdateIsLoggedAndTheLauncherStaysSyncing()
    {
        // Version 2 is announced but no archive is published, so the download fails. The test
        // expects the error, the update message and no login screen.
        using (Launcher launcher = new Launcher("version 1", "version 2"))
        {
            launcher.Start();
            string output = launcher.WaitFor("file download error");
            Assert.Contains("ЗАГРУЗКА ОБНОВЛЕНИЯ", output);
            Assert.DoesNotContain("АВТОРИЗАЦИЯ", output);
        }
    }

    [Fact]
    public void SignInViaVkShowsTheGameList()
    {
        using (Launcher launcher = new Launcher())
        {
            // With the user tester, the sign-in stub accepts on the frame after the VK page is
            // navigated to.
            launcher.Start("tester");
            launcher.Click("Войти через VK");
            launcher.WaitFor("ЗАГРУЗКА");
            launcher.WaitFor("Resize 1");
            launcher.WaitFor("Navigate https://oauth.vk.com/authorize?");
            launcher.WaitFor("] Example Game");
            launcher.WaitFor("] tester");
        }
    }

    [Fact]
    public void SiteLinkSignsInWithItsTokenAndIp()
    {
        using (Launcher launcher = new Launcher())
        {
            // The test expects the token and IP of this argument to be passed as query parameters
            // of the sign-in URL.
            launcher.Start("tester", "proto:TOKEN1:10.1.2.3");
            launcher.WaitFor("Navigate http://games.example/sgl/web_auth2.php?client_token=TOKEN1&client_ip=10.1.2.3");
            launcher.WaitFor("] Example Game");
        }
    }

    [Fact]
    public void SignOutReturnsToTheLogin()
    {
        using (Launcher launcher = new Launcher())
        {
            launcher.Start("tester");
            launcher.SignIn();
            // The user name is clicked first. Click then waits for ВЫЙТИ to be drawn before
            // clicking it.
            launcher.Click("tester");
            launcher.Click("ВЫЙТИ");
            launcher.WaitFor("Logout 1");
            launcher.WaitFor("PlayerPrefs.DeleteKey userid");
            launcher.WaitFor("PlayerPrefs.DeleteKey key");
            launcher.WaitFor("АВТОРИЗАЦИЯ");
        }
    }

    [Fact]
    public void SettingsStateShowsTheSettings()
    {
        UnityEngine.Debug.Log("settings test"); // the stand-in sets up its output first
        StringWriter output = new StringWriter();
        // This redirects this process's console, so the stub's player loop reads "quit" and its
        // frames land in output.
        System.Console.SetOut(output);
        System.Console.SetIn(new StringReader("quit"));
        // Points web requests at a port found free, so they fail locally.
        System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Launcher.FreePort());
        // The state is set before the entry point runs, and the test expects the settings screen
        // to be drawn.
        Main.SetState(3);
        // Runs the launcher assembly's parameterless entry point, which starts the player loop.
        // The frame that takes "quit" still runs OnGUI and prints before the loop ends.
        Thread loop = new Thread(() => typeof(Main).Assembly.EntryPoint.Invoke(null, null));
        loop.Start();
        loop.Join();
        Assert.Contains("] НАСТРОЙКИ", output.ToString());
    }

    [Fact]
    public void BrowserRunStartsTheRegisteredBrowserWithTheUrl()
    {
        string dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("n"));
        Directory.CreateDirectory(dir);
        Launcher.Recorder(Path.Combine(dir, "browser.exe"));
        // Registers a browser command with a quoted path, -url and %1. The test expects the
        // recorder to get the URL alone as its arguments.
        Registry.ClassesRoot.CreateSubKey("HTTP\\shell\\open\\command").SetValue(null, "\"" + dir + "/Browser.exe\" -url \"%1\"");
        try
        {
            new Main().browser_run("http://games.example/news?a=1");
            Assert.Equal("http://games.example/news?a=1", Launcher.Recorded(dir));
        }
        finally
        {
            // Deletes the whole HTTP key tree that the test created.
            Registry.ClassesRoot.DeleteSubKeyTree("HTTP");
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// A version.txt in the example folder counts as an installed version.
    /// </summary>
    static void Install(Launcher launcher, string version)
    {
        Directory.CreateDirectory(Path.Combine(launcher.Dir, "example"));
        File.WriteAllText(Path.Combine(launcher.Dir, "example/version.txt"), version);
    }

    // Puts example_<n>.zip on the server: the game's folder with its version and its exe.
    static void PublishGame(Launcher launcher, string n)
    {
        string game = Path.Combine(launcher.Dir, "../game" + n + "/example");
        Directory.CreateDirectory(game);
        File.WriteAllText(Path.Combine(game, "version.txt"), "version " + n);
        Launcher.Recorder(Path.Combine(game, "example.exe"));
        launcher.Publish("example_" + n + ".zip", Path.GetDirectoryName(game));
    }

    // Signs in and picks the example game, with the server's version of it.
    static void OpenExample(Launcher launcher, string serverVersion)
    {
        // The server's version file is written before Start so the launcher reads it when the game
        // is picked.
        File.WriteAllText(Path.Combine(launcher.Server, "web_example_version.txt"), serverVersion);
        launcher.Start("tester");
        launcher.SignIn();
        launcher.Click("Example Game");
    }

    [Fact]
    public void GameListShowsEachGamesStatus()
    {
        using (Launcher launcher = new Launcher())
        {
            // Adds a second game with no installed folder, which the test expects to be offered
            // for installing.
            File.AppendAllText(Path.Combine(launcher.Dir, "games.txt"), "other;Other Game;other;http://games.example/sgl;(c) Other\n");
            Install(launcher, "version 1");
            OpenExample(launcher, "version 2");
            launcher.WaitFor("ОБНОВИТЬ");
            launcher.WaitFor("] v1");
            launcher.WaitFor("] (c) Example Studio");
            launcher.Click("Other Game");
            launcher.WaitFor("УСТАНОВИТЬ");
        }
    }

    [Fact]
    public void InstallThenUpdatesByItself()
    {
        using (Launcher launcher = new Launcher())
        {
            // Publishes both version 0 and version 2. The test expects the install to be followed
            // by an update, so version 2 ends up installed.
            PublishGame(launcher, "0");
            PublishGame(launcher, "2");
            OpenExample(launcher, "version 2");
            launcher.Click("УСТАНОВИТЬ");
            Assert.Contains("game_start_update", launcher.WaitFor("ЗАПУСТИТЬ"));
            Assert.Equal("version 2", File.ReadAllText(Path.Combine(launcher.Dir, "example/version.txt")));
        }
    }

    [Fact]
    public void UpdateGame()
    {
        using (Launcher launcher = new Launcher())
        {
            Install(launcher, "version 1");
            PublishGame(launcher, "2");
            OpenExample(launcher, "version 2");
            launcher.Click("ОБНОВИТЬ");
            Assert.Contains("] v2", launcher.WaitFor("ЗАПУСТИТЬ"));
            Assert.Equal("version 2", File.ReadAllText(Path.Combine(launcher.Dir, "example/version.txt")));
        }
    }

    [Fact]
    public void PlayStartsTheGameWithTheUserAndMinimises()
    {
        using (Launcher launcher = new Launcher())
        {
            Install(launcher, "version 1");
            // The recorder stands in for the game's exe. The test expects the arguments tester and
            // LKEY1, the user and the launcher key set through Start.
            Launcher.Recorder(Path.Combine(launcher.Dir, "example/example.exe"));
            OpenExample(launcher, "version 1");
            launcher.Click("ЗАПУСТИТЬ");
            launcher.WaitFor("user32: ShowWindow");
            Assert.Equal("tester LKEY1", Launcher.Recorded(Path.Combine(launcher.Dir, "example")));
        }
    }
}
