/*
 * Runs the launcher as one MonoBehaviour whose static state field drives OnGUI: below zero it
 * checks for a newer launcher, 0 shows login, 1 shows a spinner, 2 lists games and 3 shows
 * settings. Start reads the local version.txt and downloads the remote version file.
 * launcher_update_version_compare then either fetches an archive, which launcher_install extracts
 * before restarting, or moves to login. Each game runs a similar download, compare and extract
 * loop through game_check, game_version_compare, game_start_install or game_start_update, and
 * game_install, with game_lock blocking input meanwhile. Login navigation and logout go through
 * messages sent to the WebUIPopup object.
 */
using UnityEngine;
using System.IO;
using Ionic.Zip;
using Microsoft.Win32;
using System.Diagnostics;
using System.Runtime.InteropServices;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Static instance set in Awake, so other code can reach this component as Main.cs; FixedUpdate
    /// also calls the launcher compare through it.
    /// </summary>
    public static Main cs;
    /// <summary>
    /// Last seen screen size, compared in FixedUpdate to detect a resize; because both start at
    /// zero, the first FixedUpdate always counts as a resize.
    /// </summary>
    int cw, ch;
    Texture2D tUser;
    Texture2D tPassword;
    Texture2D tVK;
    Texture2D tTile;
    Texture2D tUserTop;
    Texture2D tArrDown;
    Texture2D tLogo;
    /// <summary>
    /// Local launcher version read from version.txt; it stays "0" when that file is absent.
    /// </summary>
    string version = "0";
    string printversion= string.Empty;
    /// <summary>
    /// Remote launcher version, compared with version as case-insensitive text.
    /// </summary>
    string newversion = "N/A";
    /// <summary>
    /// Status text shown in the game panel while game_lock is set; gameloadmsg_ref is given the
    /// same string each time this class sets it.
    /// </summary>
    public string gameloadmsg = string.Empty;
    public string gameloadmsg_ref = string.Empty;
    public static string webauth="web_auth2.php";
    /// <summary>
    /// UI mode read by OnGUI: below zero is the launcher update, 0 login, 1 loader, 2 game list, 3
    /// settings. It is public so SetState or any other code can switch it.
    /// </summary>
    public static int state= -1;
    string sysloadmsg = string.Empty;
    /// <summary>
    /// Display name drawn in the top bar and passed as the first launch argument of a game; the
    /// default carries a rich-text size tag.
    /// </summary>
    public static string userid="<size=14>ГОСТЬ</size>";
    /// <summary>
    /// key or launcher_key is passed as the second launch argument, chosen per game in game_play.
    /// </summary>
    public static string key="KEY";
    public static string launcher_key="LAUNCHERKEY";
    public static string gamedir=string.Empty;
    bool showlogout;
    /// <summary>
    /// Set by game_start_install, so the first version compare after installing starts an update at
    /// once.
    /// </summary>
    bool gameautoupdate;
    Color ca = new Color(1f, 1f, 1f, 0.95f);
    Color ca50 = new Color(1f, 1f, 1f, 0.5f);
    /// <summary>
    /// Indexed together with sButtonText by currgame.game_status, which this class sets only to 0
    /// (install), 1 (update) or 2 (play).
    /// </summary>
    Texture2D[] tButtonColor = new Texture2D[3];
    string[] sButtonText = new string[3]{"<b>УСТАНОВИТЬ</b>","<b>ОБНОВИТЬ</b>","<b>ЗАПУСТИТЬ</b>"};
    GameClass.GameConfig currgame;
    /// <summary>
    /// Polled in FixedUpdate; raising it schedules one launcher_update_version_compare on the next
    /// fixed step.
    /// </summary>
    public static bool b_launcher_update_version_compare=false;

    [DllImport("user32.dll")]
    static extern System.IntPtr GetActiveWindow();
 
    [DllImport("user32.dll")]
    static extern bool ShowWindow( System.IntPtr hwnd, int nCmdShow );

    void Awake()
    {
        cs = this;
        TEX.Init();
        GUIM.Init();
        
        tUser = Resources.Load("user") as Texture2D;
        tPassword = Resources.Load("password") as Texture2D;
        tVK = Resources.Load("vk") as Texture2D;
        tTile = Resources.Load("tile") as Texture2D;
        tUserTop = Resources.Load("usertop") as Texture2D;
        tArrDown = Resources.Load("arrdown") as Texture2D;
        tLogo = Resources.Load("tittle") as Texture2D;
        
        // gamedir is the folder that holds the launcher: "C:/L/launcher_Data" becomes "C:/L".
        // Every download, archive and game folder path is built from it.
        gamedir=Application.dataPath;
        gamedir=gamedir.Replace("/launcher_Data", string.Empty);

		Console.Log("sybeno game launcher started");
        Console.Log("dir: "+gamedir);
        Application.targetFrameRate = 60;
        // Keeps the loop running while the window is unfocused, so FixedUpdate polling continues;
        // game_play turns this off.
        Application.runInBackground = true;
    }

    void Start()
    {
        tButtonColor[0] = TEX.GetTextureByName("blue");
        tButtonColor[1] = TEX.GetTextureByName("orange");
        tButtonColor[2] = TEX.GetTextureByName("green");

        // Removes leftover archives before any new download, since every archive here is saved
        // directly into gamedir; then the game config is loaded and the launcher check starts.
        ClearFiles();
		Game.LoadConfig();
        launcher_update_start();
    }

    void ClearFiles()
    {
        // Only top-level *.zip files are deleted; game folders are left alone.
        string[] Files = Directory.GetFiles(gamedir, "*.zip");
        foreach(string f in Files)
        {
            File.Delete(f);
        }
    }

    void OnResize()
    {

    }

    void OnGUI()
    {
        Rect rBack = new Rect(0, 0, Screen.width, Screen.height);
        Rect rTopPanel = new Rect(0, 0, Screen.width, 64);
        Rect rBottomPanel = new Rect(0, Screen.height-64, Screen.width, 64);
        Rect rLogo = new Rect(16, 8, 52, 52);
        
        if(currgame!=null)
        {
            float w,h;
            // Cover-fits a 16:9 background. For 1920x1000, 1920*0.5625=1080 exceeds 1000, so the
            // image is 1920x1080, centred, with 40 pixels cropped at top and bottom.
            if(Screen.width*0.5625f>Screen.height)
            {
                w=Screen.width;
                h=w*0.5625f;
            }
            else
            {
                h=Screen.height;
                w=h*1.7777f;           
            }
            Rect rback=new Rect(0,0,w,h);
            rback.center=new Vector2(Screen.width,Screen.height)*0.5f;
            GUI.DrawTexture(rback,currgame.back);
        }
        else
        {
            GUIM.DrawTiled(rBack, tTile);
        }

        GUI.color=ca;
        GUI.DrawTexture(rTopPanel, TEX.tGray0);
        GUI.DrawTexture(rBottomPanel, TEX.tGray0);
        GUI.color=Color.white;
        GUI.DrawTexture(rLogo, tLogo);

        // DrawTopAuth runs after the main panel, so its menu and full-screen click catcher are
        // handled last.
        if(state<0)
	        DrawUpdate();
        else
        if(state==0)
        {
            DrawLoginVK();
            DrawTopAuth();
        }

        if(state==1) DrawLoader();
        
        if(state==2)
        {
            DrawGameList();
            DrawTopAuth();
        }

        if(state==3)
        {
            DrawSettings();
            DrawTopAuth();
        }

    }

    void FixedUpdate()
    {
        // OnResize is sent only when the size changes; the WebUIPopup object is looked up again
        // each time.
        if(Screen.width!=cw || Screen.height!=ch)
        {
            cw=Screen.width;
            ch=Screen.height;
            SendMessage("OnResize", null, SendMessageOptions.DontRequireReceiver);

            GameObject obj=GameObject.Find("WebUIPopup");
            obj.SendMessage("OnResize",null,SendMessageOptions.DontRequireReceiver);
        }

        if(b_launcher_update_version_compare)
        {
            // Clearing the flag before the call makes each raise run the compare once.
            b_launcher_update_version_compare=false;
            cs.launcher_update_version_compare();
        }
    }

    void DrawUpdate()
    {
	    DrawLoader();
	    GUIM.DrawText(new Rect(8,Screen.height-64,200,64),printversion,TextAnchor.MiddleLeft, BaseColor.Gray, 0,20,false);
    }

    void DrawLoginVK()
    {
        Rect rIn=new Rect(0,0,400,200);
        rIn.center=new Vector3(Screen.width/2f,Screen.height/2f);
        Rect rInTop = new Rect(rIn.x, rIn.y, rIn.width, 48);
        Rect rVK = new Rect(rIn.x+50,rIn.y+rIn.height-100, 300,40);
        Rect rVKExt = new Rect(rIn.x+50,rIn.y+rIn.height-50, 300, 40);
        GUI.DrawTexture(rIn, TEX.GetTextureByName("gray"));
        GUI.DrawTexture(rInTop, TEX.GetTextureByName("black"));
        GUIM.DrawText(rInTop, "АВТОРИЗАЦИЯ", TextAnchor.MiddleCenter, BaseColor.White, 0, 24, false);
        GUI.DrawTexture(rVK, tVK);
        GUIM.DrawText(rVK, "Войти через VK", TextAnchor.MiddleCenter, BaseColor.White, 0, 20, false);

        if(GUIM.Contains(rVK))
        {
            GUI.DrawTexture(rVK, TEX.GetTextureByName("whitehover"));
        }


        // A click switches to the loader and asks WebUIPopup to resize and open the OAuth
        // authorize page, which returns a token; state stays 1 until something sets it again.
        if(GUIM.HideButton(rVK))
        {
			sysloadmsg="ЗАГРУЗКА";
            state=1;
            GameObject obj=GameObject.Find("WebUIPopup");
            obj.SendMessage("Resize",1,SendMessageOptions.DontRequireReceiver);
            obj.SendMessage("Navigate","https://oauth.vk.com/authorize?redirect_uri=https://oauth.vk.com/blank.html&client_id=YOUR_VK_APP_ID&response_type=token",SendMessageOptions.DontRequireReceiver);
            Console.LogDev("navigate vk oauth");
        }

    }

    /// <summary>
    /// Spinner position, next step time and direction persist between OnGUI calls.
    /// </summary>
    int pos = 0;
    float nextpos = 0;
    int dir = 1;
    void DrawLoader()
    {
        Rect[] rRect=new Rect[5];
        for (int i=0;i<5;i++)
	    {
		    // Five 8-pixel dots are spaced 16 apart, from centre-36 to centre+36, so the row is
		    // centred.
		    rRect[i]=new Rect(Screen.width/2f-32-4+i*16,Screen.height/2f-4,8,8);
	    }
	
	    for (int i=0;i<5;i++)
	    {
		    GUI.DrawTexture(rRect[i], i==pos ? TEX.GetTextureByName("blue") : TEX.GetTextureByName("gray"));
	    }
	
	    // Every 0.1 s the lit dot moves one step and clamps at each end, giving 3,4,4,3,…,1,0,0,1,
	    // so an end dot stays lit for two steps.
	    if(Time.time>nextpos)
            {
        pos+=dir;
        if(pos>4) 
	        {
		        pos=4;
		        dir=-1;
	        }
        if(pos<0)
	        {
		        pos=0;
		        dir=1;
	        }
        nextpos=Time.time+0.1f;
        }
        GUIM.DrawText(new Rect(Screen.width / 2f - 100, Screen.height / 2f + 20, 200, 20),sysloadmsg, TextAnchor.MiddleCenter, BaseColor.LightGray2,0,12,false);
    }

    void DrawTopAuth()
    {
        Rect rUser=new Rect(Screen.width-120,0,64,64);
        Rect rSetting=new Rect(Screen.width-64-6,0,64,64);
        Rect rName=new Rect(Screen.width-240,0,112,64);
	
	    // The clickable block grows with the name: 148 plus the name's text width, anchored to the
	    // right edge.
	    float sizex=GUIM.CalcSize(userid,0,20).x;
	    Rect rUB=new Rect(Screen.width-148-sizex,0,148+sizex,64);
	    if(GUIM.Contains(rUB) || showlogout)
	    {
	        GUI.DrawTexture(rUB, TEX.GetTextureByName("black"));
	    }
	
	    // cont marks a click that toggled the menu, so the full-screen catcher below does not
	    // close the menu in that same event.
	    bool cont=false;
	    if(GUIM.HideButton(rUB))
	    {
	        showlogout = !showlogout;
	        cont=true;
	    }
        GUIM.DrawText(rName, userid, TextAnchor.MiddleRight, BaseColor.White,0,20,false);
        GUI.DrawTexture(rUser, tUserTop);
        GUI.DrawTexture(rSetting, tArrDown);

        if (showlogout)
        {
            Rect rLogout = new Rect(rUB.x, rUB.y + 64, rUB.width, 64);
            GUI.DrawTexture(rLogout, TEX.GetTextureByName("gray0"));
            GUIM.DrawText(rLogout, "ВЫЙТИ", TextAnchor.MiddleCenter, GUIM.Contains(rLogout) ? BaseColor.White : BaseColor.White3, 0, 16, false);

            // Logout returns to login, tells WebUIPopup to log out and deletes the stored userid
            // and key preferences; the static userid and key fields are not reset here.
            if(GUIM.HideButton(rLogout))
            {
                state = 0;
                showlogout = false;
                GameObject obj = GameObject.Find("WebUIPopup");
                obj.SendMessage("Logout", 1, SendMessageOptions.DontRequireReceiver);
                Console.Log("logout user");
                PlayerPrefs.DeleteKey("userid");
                PlayerPrefs.DeleteKey("key");
            }
            
        }

        // Any other click anywhere on screen closes the menu.
        if(!cont && GUIM.HideButton(new Rect(0,0,Screen.width,Screen.height)))
        {
            showlogout=false;
        }
    }

    void DrawGameList()
    {
        Rect rGameList=new Rect(0,64,280,Screen.height-128);
        GUI.color=ca;
        GUI.DrawTexture(rGameList, TEX.tGray_);
        GUI.color=Color.white;

        for (int ig=0; ig< Game.gamecount;ig++) DrawGame(ig,Game.game[ig]);
        
        DrawGameStatus();
    }

    void DrawGame(int i, GameClass.GameConfig g)
    {
        // Rows are 64 high and 72 apart from y=80: game 0 starts at 80 and game 1 at 152.
        Rect rGame=new Rect(0,80+i*72,280,64);
        Rect rIcon=new Rect(20,rGame.y+6,56,52);
        Rect rText=new Rect(20+62,rGame.y+6,200,52);
        if(GUIM.HideButton(rGame))
	    {
            // Another game can be picked only when none is selected or the current one is
            // unlocked, so a running download keeps its selection; game_check skips games already
            // checked.
            if(currgame==null || !currgame.game_lock)
            {
                currgame=g;
                game_check();
            }
        }

        bool contains=GUIM.Contains(rGame);

        if(currgame==g)
        {
            GUI.DrawTexture(rGame, TEX.tGray1);
        }
        else
        if(contains)
	    {
	        GUI.DrawTexture(rGame, TEX.tGray0);
	    }

        if(contains)
	    {
	        Rect rBarWhite=new Rect(0,rGame.y,6,rGame.height);
	        GUI.DrawTexture(rBarWhite, TEX.tBlue2);
	    }

        GUIM.DrawText(rText,g.fullname,TextAnchor.MiddleLeft, BaseColor.LightGray2,0,14,true);

	    GUI.DrawTexture(rIcon, g.icon);
    }

    void DrawGameStatus()
    {
	    if(currgame==null) return;


        // The panel sits 20 pixels above the bottom bar, at y = height-148.
        Rect rStatusPanel=new Rect(300,Screen.height-64-20-64,200,64);
        Rect rStatusPanelText=new Rect(rStatusPanel.x+4,rStatusPanel.y+4,rStatusPanel.width-8,rStatusPanel.height-8);
    	
	    GUI.color=ca50;
	    GUI.DrawTexture(rStatusPanel, TEX.tBlack);
	    GUI.color=Color.white;
        // While locked, progress text replaces the action button.
        if(currgame.game_lock)
        {
            GUIM.DrawText(rStatusPanelText, gameloadmsg, TextAnchor.MiddleCenter, BaseColor.White,0,12,false);
        }
        else
        {
            GUI.DrawTexture(rStatusPanelText, tButtonColor[currgame.game_status]);
            if (GUIM.Contains(rStatusPanelText))
            {
                GUI.DrawTexture(rStatusPanelText, TEX.GetTextureByName("whitehover"));
            }
            GUIM.DrawText(rStatusPanelText,sButtonText[currgame.game_status], TextAnchor.MiddleCenter, BaseColor.White,0,14,false);
            
            // The click action follows game_status: 0 installs, 1 updates, 2 starts the game.
            if(GUIM.HideButton(rStatusPanelText))
            {
                if(currgame.game_status==0)
                {
                    game_start_install();
                }
                else
                if(currgame.game_status==1)
                {
                    game_start_update();
                }
                else
                if(currgame.game_status==2)
                {
                    game_play();
                }
            }
        }

        Rect rPrintVersion=new Rect(rStatusPanelText.x+rStatusPanelText.width+20,rStatusPanelText.y+32,Screen.width-(rStatusPanelText.x+rStatusPanelText.width+40),32);
	    GUIM.DrawText(rPrintVersion, currgame.game_printversion, TextAnchor.MiddleRight, BaseColor.White, 0, 12, true);
	    GUIM.DrawText(rPrintVersion, currgame.game_copyright, TextAnchor.MiddleLeft, BaseColor.White, 0, 12, true);
    }

    void launcher_update_start()
    {
        // version.txt must hold at least two space-separated words, and the second is the version:
        // "launcher 7" gives "7".
        string path = gamedir+"/version.txt";
        if (File.Exists(path))
        {
            string s = File.ReadAllText(path);
            string[] words = s.Split(' ');
            version=words[1];
        }
        printversion="VERSION "+version;        
        // Each Download call in this class passes its own trailing integer: 0 remote launcher
        // version, 1 launcher archive, 2 remote game version, 3 game archive.
        WEB.cs.Download("http://games.example/sgl/web_launcher_version.txt", gamedir+"/launcher_version.txt",0);
		sysloadmsg="СИНХРОНИЗАЦИЯ ФАЙЛОВ";
    }

    public void launcher_update_version_compare()
    {
        string path = gamedir+"/launcher_version.txt";
        if (File.Exists(path))
        {
            string s = File.ReadAllText(path);
            string[] words = s.Split(' ');
            newversion=words[1];
        }

        // Any case-insensitive textual difference, not only a higher number, downloads
        // update_<newversion>.zip; equal versions move to login.
        if(string.Compare(version,newversion,true)!=0)
        {
            WEB.cs.Download("http://games.example/sgl/update_"+newversion+".zip", gamedir+"/update_"+newversion+".zip",1);
   		    sysloadmsg="ЗАГРУЗКА ОБНОВЛЕНИЯ";
        }
        else
        {
            state=0;

            string[] args = System.Environment.GetCommandLineArgs ();
            Console.Log("argc "+args.Length);
            if(args.Length==2 && args[1].Split(':').Length>2)
            {
                string[] url=args[1].Split(':');
                string token=url[1];
                string ip=url[2];
                GameObject obj=GameObject.Find("WebUIPopup");
                obj.SendMessage("Navigate","http://games.example/sgl/"+webauth+"?client_token="+token+"&client_ip="+ip);
            }
        }
    }

    public void launcher_install()
    {
        // The launcher archive is extracted over gamedir, overwriting existing files; then a new
        // launcher.exe is started and this instance quits.
        ZipFile zf = ZipFile.Read(gamedir+"/update_"+newversion+".zip");
        if(zf==null)
        {
            Console.Log("error open update_"+newversion+".zip file");
            return;
        }
        Console.Log("extracting files");
        zf.ExtractAll(gamedir, ExtractExistingFileAction.OverwriteSilently);
        zf.Dispose();
        AppRestart();
    }

    void AppRestart()
    {
        System.Diagnostics.Process.Start(gamedir+"/launcher.exe");
        Application.Quit();
    }

    public void game_check()
    {
		if(currgame==null) return;
	    // A game is checked once until game_check is cleared. With a local version.txt, it locks
	    // and downloads the remote version file. Without one, it is marked for install with
	    // game_newversion "0", so the archive fetched is gamename_0.zip.
	    if(currgame.game_check) return;
    	
	    string path = gamedir+"/"+currgame.gamename+"/version.txt";

        if (File.Exists(path))
        {
            string s = File.ReadAllText(path);
            string[] words = s.Split(' ');
            currgame.game_version=words[1];
    		
		    currgame.game_printversion="v"+currgame.game_version;
    		
    	    WEB.cs.Download(currgame.webdir+"/web_"+currgame.gamename+"_version.txt", gamedir+"/"+currgame.gamename+"/game_version.txt",2);
            gameloadmsg="СИНХРОНИЗАЦИЯ ФАЙЛОВ";
			gameloadmsg_ref=gameloadmsg;
		    currgame.game_lock=true;
    		
	    }
	    else
	    {
		    currgame.game_status=0;
		    currgame.game_lock=false;
		    currgame.game_newversion="0";
    	    currgame.game_check=true;
	    }
    }

    public void game_version_compare()
    {
        // The game is marked checked first, so selecting it again does not refetch. If the remote
        // file is missing, game_newversion keeps its previous value.
        currgame.game_check=true;

        string path = gamedir+"/"+currgame.gamename+"/game_version.txt";
        if (File.Exists(path))
        {
            string s = File.ReadAllText(path);
            string[] words = s.Split(' ');
            currgame.game_newversion=words[1];
        }

        if(string.Compare(currgame.game_version,currgame.game_newversion,true)!=0)
        {
            currgame.game_status=1;
            currgame.game_lock=false; 
	
		    // After a fresh install, gameautoupdate is still set, so a mismatch here starts the
		    // update at once and clears the flag.
		    if(gameautoupdate)
		    {
			    gameautoupdate=false;
			    game_start_update();
		    }

        }
        else
        {
            currgame.game_status=2;
            currgame.game_lock=false; 
        }
      
    }

    public void game_start_install()
    {
        Console.Log("game_start_install");

        // The archive gamename_newversion.zip is fetched from webdir and saved in gamedir, where
        // ClearFiles deletes it on the next start.
        WEB.cs.Download(currgame.webdir+"/"+currgame.gamename+"_"+currgame.game_newversion+".zip", gamedir+"/"+currgame.gamename+"_"+currgame.game_newversion+".zip",3);
    	gameloadmsg="УСТАНОВКА ИГРЫ";
		gameloadmsg_ref=gameloadmsg;
	    currgame.game_lock=true;
		gameautoupdate=true;
    }

    public void game_start_update()
    {
        Console.Log("game_start_update");

        WEB.cs.Download(currgame.webdir+"/"+currgame.gamename+"_"+currgame.game_newversion+".zip", gamedir+"/"+currgame.gamename+"_"+currgame.game_newversion+".zip",3);
    	gameloadmsg="ЗАГРУЗКА ОБНОВЛЕНИЯ";
		gameloadmsg_ref=gameloadmsg;
	    currgame.game_lock=true;

    }

    public void game_install()
    {
        Console.Log("game_install");

        // Archives are extracted into gamedir itself, so their entries must include the game
        // folder. Afterwards, game_check runs again with the flag cleared, reading the fresh
        // version.txt.
        ZipFile zf = ZipFile.Read(gamedir+"/"+currgame.gamename+"_"+currgame.game_newversion+".zip");
        if(zf==null)
        {
            Console.Log("error open "+currgame.gamename+"_"+currgame.game_newversion+".zip file");
            return;
        }

        Console.Log("extracting files");
        zf.ExtractAll(gamedir, ExtractExistingFileAction.OverwriteSilently);
        zf.Dispose();
	
	    currgame.game_check=false;
	    game_check();
    }

    public void game_play()
    {
		// Background running is turned off once a game is started.
		Application.runInBackground=false;
        Console.Log("game_play");
		ProcessStartInfo processInfo = new ProcessStartInfo();
        processInfo.WorkingDirectory=gamedir+"/"+currgame.gamename; 
        processInfo.FileName = gamedir+"/"+currgame.gamename+"/"+currgame.startfile+".exe";

        // One specific gamename receives key as its second argument; every other game receives
        // launcher_key.
        if(currgame.gamename=="blockpost")
        {
            processInfo.Arguments = userid+" "+key;
        }
        else
        {
            processInfo.Arguments = userid+" "+launcher_key;
        }            

        processInfo.CreateNoWindow = true;

        Process.Start(processInfo);
        // After the process starts, ShowWindow is applied to the launcher's active window with
        // command 6.
        ShowWindow( GetActiveWindow(), 6 );


    }

    public void browser_run(string url)
    {
        // Opens the URL in the browser found by GetBrowserPath, passing it quoted as one argument;
        // with no path found, Process.Start gets the URL directly.
        string br= Util.GetBrowserPath();
        if(br==string.Empty)
        {
            System.Diagnostics.Process.Start(url);
        }
        else
        {
            Process browser = new Process();
            browser.StartInfo = new ProcessStartInfo(br);
            browser.StartInfo.Arguments = "\"" + url + "\"";
            browser.Start();
        }
    }

    void reg_update()
    {
        RegistryKey root=null;
	    try
	    {
	        // Registers a per-user URL protocol whose open command runs launcher.exe with the URL
	        // as "%1", which launcher_update_version_compare parses. Forward slashes in gamedir
	        // become backslashes.
	        root=Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost");
	        root.SetValue("URL Protocol",string.Empty);
	        root.SetValue(string.Empty,"URL:Blockpost Protocol");
	        root.Close();
	
	        root=Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\shell");
	        root.Close();
	
	        root=Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\shell\\open");
	        root.Close();
	
	        root=Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\shell\\open\\command");
	        root.SetValue(string.Empty,"\""+gamedir.Replace("/","\\")+"\\launcher.exe\" \"%1\"");
	        root.Close();

	        root=Registry.CurrentUser.CreateSubKey("Software\\Classes\\blockpost\\DefaultIcon");
	        root.SetValue(string.Empty,"\""+gamedir.Replace("/","\\")+"\\launcher.exe\",0");
	        root.Close();

            Console.Log("reg_update try");
        }
        catch
        {
            // If the direct registry writes throw, the same keys are written to install.reg with
            // doubled backslashes and imported with regedit /s, and the launcher waits for that
            // import to finish.
            Console.Log("reg_update catch");

            using (System.IO.StreamWriter file = System.IO.File.CreateText(gamedir+"\\install.reg"))
            {
                    file.WriteLine("Windows Registry Editor Version 5.00");
                    file.WriteLine("\t");
                    file.WriteLine("[HKEY_CURRENT_USER\\Software\\Classes\\blockpost]");
                    file.WriteLine("\"URL Protocol\"=\"\"");
                    file.WriteLine("@=\"URL:Blockpost Protocol\"");
                    file.WriteLine("\t\t");
                    file.WriteLine("[HKEY_CURRENT_USER\\Software\\Classes\\blockpost\\DefaultIcon]");
                    file.WriteLine("@=\"\\\""+gamedir.Replace("/","\\\\")+"\\\\launcher.exe\\\",0\"");
                    file.WriteLine("\t\t");
                    file.WriteLine("[HKEY_CURRENT_USER\\Software\\Classes\\blockpost\\shell]");
                    file.WriteLine("\t\t");
                    file.WriteLine("[HKEY_CURRENT_USER\\Software\\Classes\\blockpost\\shell\\open]");
                    file.WriteLine("\t\t");
                    file.WriteLine("[HKEY_CURRENT_USER\\Software\\Classes\\blockpost\\shell\\open\\command]");
                    file.WriteLine("@=\"\\\""+gamedir.Replace("/","\\\\")+"\\\\launcher.exe\\\" \\\"%1\\\"\"");
                
            }

            Process p = System.Diagnostics.Process.Start("regedit.exe", "/s "+gamedir+"\\install.reg");
            p.WaitForExit();
        }

    }

    void DrawSettings()
    {

        Rect rIn=new Rect(0,0,400,200);
        rIn.center=new Vector3(Screen.width/2f,Screen.height/2f);
        Rect rInTop = new Rect(rIn.x, rIn.y, rIn.width, 48);
        GUI.DrawTexture(rIn, TEX.GetTextureByName("gray"));
        GUI.DrawTexture(rInTop, TEX.GetTextureByName("black"));
        GUIM.DrawText(rInTop, "НАСТРОЙКИ", TextAnchor.MiddleCenter, BaseColor.White, 0, 24, false);
        
    }

    /// <summary>
    /// Switches the UI mode from static code and logs each change.
    /// </summary>
    public static void SetState(int val)
    {
        state=val;
        Console.Log("SetState "+val);
    }

}
