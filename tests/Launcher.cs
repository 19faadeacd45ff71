/*
 * Sets up the launcher in a new temp folder of its own and starts it. The python download server
 * runs on a port found free, and http_proxy points the launcher at that port. A background reader
 * collects the launcher's output. WaitFor and Click share that output and the offset from, so a
 * wait after a click only matches text printed after the click was sent. Dispose ends both
 * processes and deletes the folder.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ionic.Zip;
using Microsoft.CSharp;
using Xunit;

// Runs the launcher as a user does: its build copied to a folder of its own, the download server
// stand-in serving Server/sgl as http://games.example/sgl, clicks typed on its input, its output read.
public sealed class Launcher : IDisposable
{
    static readonly string build = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// Holds the launcher folder, the server folder and any folders the tests create beside them.
    /// Dispose deletes it all.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
    public readonly string Dir, Server;
    readonly StringBuilder output = new StringBuilder();
    /// <summary>
    /// The offset into output where WaitFor starts searching. Only Click moves it forward.
    /// </summary>
    int from;
    Process launcher, server;

    /// <summary>
    /// version goes into the launcher's version.txt and serverVersion into the server's
    /// web_launcher_version.txt. Equal defaults mean the launcher finds no update.
    /// </summary>
    public Launcher(string version = "version 1", string serverVersion = "version 1")
    {
        Dir = Path.Combine(root, "launcher");
        Server = Path.Combine(root, "server", "sgl");
        Directory.CreateDirectory(Path.Combine(Dir, "Resources"));
        Directory.CreateDirectory(Server);
        foreach (string file in new[] { "launcher.exe", "UnityEngine.dll", "TestCSharpLibrary.dll", "DotNetZip.dll", "libuser32.so", "games.txt" })
            File.Copy(Path.Combine(build, file), Path.Combine(Dir, file));
        foreach (string file in Directory.GetFiles(Path.Combine(build, "Resources")))
            File.Copy(file, Path.Combine(Dir, "Resources", Path.GetFileName(file)));
        File.WriteAllText(Path.Combine(Dir, "version.txt"), version);
        File.WriteAllText(Path.Combine(Server, "web_launcher_version.txt"), serverVersion);
    }

    /// <summary>
    /// Port 0 makes the system pick a free port. The port is read and then released for the server
    /// to bind.
    /// </summary>
    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // A managed program that writes its arguments to args.txt beside itself.
    public static void Recorder(string exe)
    {
        CompilerParameters options = new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe };
        // The test fails at once if the recorder source does not compile.
        Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(options,
            "class R { static void Main(string[] a) { System.IO.File.WriteAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"args.txt\", string.Join(\" \", a)); } }").Errors);
    }

    // What a recorder in folder was started with.
    public static string Recorded(string folder)
    {
        string file = Path.Combine(folder, "args.txt");
        // Polls for up to 200 times 50 ms, 10 seconds. If the file never appears, ReadAllText
        // throws FileNotFoundException.
        for (int i = 0; i < 200 && !File.Exists(file); i++)
            Thread.Sleep(50);
        // The file can exist before WriteAllText has finished writing its text, so the extra wait
        // gives the writer time.
        Thread.Sleep(200);
        return File.ReadAllText(file);
    }

    // Zips a folder's files onto the server as name.
    public void Publish(string name, string folder)
    {
        using (ZipFile zip = new ZipFile())
        {
            // AddDirectory puts the folder's contents at the zip's root. PublishGame therefore
            // passes the parent folder so that example/ stays in the archive.
            zip.AddDirectory(folder);
            zip.Save(Path.Combine(Server, name));
        }
    }

    public void Start(string user = null, string arguments = "")
    {
        int port = FreePort();
        // The server is given the port and the server folder's parent, and it runs from the build
        // folder where server.py lies.
        server = Process.Start(new ProcessStartInfo("python3", "server.py " + port + " " + Path.GetDirectoryName(Server)) { UseShellExecute = false, WorkingDirectory = build });
        // Waits up to 100 times 50 ms, 5 seconds, for the server to accept connections. After that
        // the launcher starts anyway.
        for (int i = 0; i < 100 && !Listening(port); i++)
            Thread.Sleep(50);
        ProcessStartInfo info = new ProcessStartInfo(Path.Combine(Dir, "launcher.exe"), arguments)
        {
            UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8, WorkingDirectory = Dir
        };
        info.EnvironmentVariables["http_proxy"] = "http://127.0.0.1:" + port;
        // Without a user, the WebUIPopup stub finds no SIGNIN_USER and refuses the sign-in.
        if (user != null)
        {
            info.EnvironmentVariables["SIGNIN_USER"] = user;
            info.EnvironmentVariables["SIGNIN_KEY"] = "KEY1";
            info.EnvironmentVariables["SIGNIN_LAUNCHER_KEY"] = "LKEY1";
        }
        launcher = Process.Start(info);
        // Lines arrive on another thread, so every access to output locks it. The null Data at the
        // end of the stream adds an empty line.
        launcher.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
        launcher.BeginOutputReadLine();
    }

    static bool Listening(int port)
    {
        try
        {
            new TcpClient("127.0.0.1", port).Close();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    // Waits for text in what the launcher printed since the last click; returns all of its output.
    public string WaitFor(string text)
    {
        // Tries 600 times, 50 ms apart, about 30 seconds. It searches only from the offset but
        // returns the whole output, which Click then searches backwards.
        for (int i = 0; i < 600; i++, Thread.Sleep(50))
            lock (output)
                if (output.ToString().IndexOf(text, from, StringComparison.Ordinal) >= 0)
                    return output.ToString();
        lock (output)
            throw new Exception("no \"" + text + "\" in:\n" + output.ToString().Substring(from));
    }

    // Clicks the middle of the rect where text was last drawn.
    public void Click(string text)
    {
        // For example, the printed line "  [100 200 80 20] Войти через VK" gives the rect 100 200
        // 80 20, and the click goes to 140 210.
        string all = WaitFor("] " + text);
        // The last drawing of text is at or after the match WaitFor found, because WaitFor only
        // matched from the offset on.
        int end = all.LastIndexOf("] " + text, StringComparison.Ordinal);
        string[] rect = all.Substring(all.LastIndexOf('[', end) + 1, end - all.LastIndexOf('[', end) - 1).Split(' ');
        // Moves the offset before the click is sent, so later waits ignore frames drawn before it.
        lock (output)
            from = output.Length;
        launcher.StandardInput.WriteLine("click {0} {1}", float.Parse(rect[0]) + float.Parse(rect[2]) / 2, float.Parse(rect[1]) + float.Parse(rect[3]) / 2);
    }

    /// <summary>
    /// Needs Start with a user. It waits for the game list, which shows the fullname from
    /// games.txt.
    /// </summary>
    public void SignIn()
    {
        Click("Войти через VK");
        WaitFor("Example Game");
    }

    public void Dispose()
    {
        // Closing standard input ends the launcher's input, which the stub's player loop treats as
        // quit. The launcher is killed if it has not exited within 5 seconds.
        launcher.StandardInput.Close();
        if (!launcher.WaitForExit(5000))
            launcher.Kill();
        server.Kill();
        Directory.Delete(root, true);
    }
}
