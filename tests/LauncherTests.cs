using System.IO;
using Xunit;

public class LauncherTests
{
    [Fact]
    public void StartClearsZipsAndShowsTheVersionWhileSyncing()
    {
        using (Launcher launcher = new Launcher())
        {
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
            Assert.Equal("15", File.ReadAllText(Path.Combine(launcher.Dir, "debugdll.txt")).Trim());
        }
    }

    [Fact]
    public void NewerLauncherIsExtractedAndRestarted()
    {
        using (Launcher launcher = new Launcher("version 1", "version 2"))
        {
            string update = Path.Combine(launcher.Dir, "../update");
            Directory.CreateDirectory(update);
            File.WriteAllText(Path.Combine(update, "version.txt"), "version 2");
            File.WriteAllText(Path.Combine(update, "news.txt"), "news");
            launcher.Publish("update_2.zip", update);
            launcher.Start();
            launcher.WaitFor("Application.Quit");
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
            Assert.DoesNotContain("update_", launcher.WaitFor("АВТОРИЗАЦИЯ"));
        }
    }

    [Fact]
    public void MissingUpdateIsLoggedAndTheLauncherStaysSyncing()
    {
        using (Launcher launcher = new Launcher("version 1", "version 2"))
        {
            launcher.Start();
            string output = launcher.WaitFor("file download error");
            Assert.Contains("ЗАГРУЗКА ОБНОВЛЕНИЯ", output);
            Assert.DoesNotContain("АВТОРИЗАЦИЯ", output);
        }
    }
}
