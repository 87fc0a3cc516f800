// The start: plays the host's part that Unity's player plays on Android. It packs the shipped assets
// into the app package, builds the two scenes in code (scenes are not written), runs the frames and
// takes the player's clicks, one command a line: `click NAME` or `key Escape`.
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    static void Main(string[] args)
    {
        // With no argument the saved data goes to a folder named PlayerData under the working
        // directory, so later runs from the same place find the earlier run's saved settings and
        // files.
        Launch(args.Length > 0 ? args[0] : "PlayerData");
        // Launch only queues the menu, so this first Run does the frame that builds it, then keeps
        // running frames while coroutines wait; the first screen printed shows the menu once those
        // coroutines are done.
        Run();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Do(line);
            // The quit flag is checked before the next Run, so a command whose frame calls
            // Application.Quit ends the loop without printing another screen.
            if (Player.quit)
            {
                break;
            }
            Run();
            Console.Write(Screen());
        }
    }

    /// <summary>A new run on the saved data folder DATA: the menu is loaded at the first frame.</summary>
    public static void Launch(string data)
    {
        // CreateDirectory returns the existing folder when there is one, so a second Launch on the
        // same folder keeps its PlayerPrefs.txt and any files unpacked there.
        Application.persistentDataPath = Directory.CreateDirectory(data).FullName;
        // Each Launch gets a new, uniquely named temporary folder, so the package built here never
        // overwrites the one from an earlier Launch.
        Application.temporaryCachePath = Directory.CreateTempSubdirectory("songquiz").FullName;
        Application.dataPath = Path.Combine(Application.temporaryCachePath, "base.apk");
        using (ZipArchive package = ZipFile.Open(Application.dataPath, ZipArchiveMode.Create))
        {
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
            {
                package.CreateEntryFromFile(file, "assets/" + Path.GetFileName(file));
            }
        }
        Player.scenes["StartGame"] = BuildStartGame;
        Player.scenes["GamePlay"] = BuildGamePlay;
        // Clearing drops even the objects kept by DontDestroyOnLoad, so a second Launch in the
        // same process, as the tests do, starts with no objects.
        Player.objects.Clear();
        Player.quit = false;
        // This only queues the scene; it is built, and its Awake methods are called, in the next
        // Player.Frame.
        Application.LoadLevel("StartGame");
    }

    /// <summary>Runs frames until no coroutine waits, 60 simulated seconds at most.</summary>
    public static void Run()
    {
        // Time here is simulated: each frame adds Time.deltaTime (0.02), so the 60-second limit is
        // at most 3000 frames. The do-while runs at least one frame even when nothing is busy.
        float time = 0;
        do
        {
            Player.Frame();
            time += Time.deltaTime;
        }
        while (Player.busy && !Player.quit && time < 60);
    }

    public static void Do(string line)
    {
        // Splitting into at most two parts keeps the whole rest of the line as the name: "click
        // DapAn0" gives "click" and "DapAn0", while a bare "click" has one part and falls through
        // to the usage line.
        string[] words = line.Trim().Split(' ', 2);
        if (words[0] == "click" && words.Length == 2)
        {
            // Only active objects are searched, and objects of that name with no Button are
            // skipped, so a hidden button is reported as missing rather than clicked.
            Button button = Player.objects.Where(o => o.name == words[1] && o.activeInHierarchy).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null)
            {
                Console.WriteLine("no button " + words[1] + " on the screen");
                return;
            }
            // An exception from the handler is printed as its type and message instead of ending
            // the program.
            Player.Safely(button.onClick);
        }
        else if (line.Trim() == "key Escape")
        {
            // The key is held for exactly one frame and then released, so Input.GetKeyDown is true
            // only in the Update calls of that frame.
            Input.held = KeyCode.Escape;
            Player.Frame();
            Input.held = null;
        }
        else
        {
            Console.WriteLine("commands: click NAME, key Escape");
        }
    }

    /// <summary>Each active object with a Text or an Image: `NAME: VALUE`, a button's Text under its name.</summary>
    public static string Screen()
    {
        var screen = new StringWriter();
        // Objects whose parent has a Button are skipped, because their text is already printed
        // under the button's own name.
        foreach (GameObject o in Player.objects.Where(o => o.activeInHierarchy && o.transform.parent?.GetComponent<Button>() == null))
        {
            // A button takes its value from the Text found through GetComponentInChildren,
            // normally the label child made by Click, so the row reads for example "GoToGame:
            // GoToGame".
            Text text = o.GetComponent<Button>() != null ? o.GetComponentInChildren<Text>() : o.GetComponent<Text>();
            Image image = o.GetComponent<Image>();
            if (text != null || image != null)
            {
                // Text wins over Image; for an image the sprite's name is printed, or nothing if
                // it has no sprite.
                screen.WriteLine(o.name + ": " + (text != null ? text.text : image.sprite?.name));
            }
        }
        screen.WriteLine(">");
        return screen.ToString();
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var o = new GameObject(name);
        // A null parent leaves the object at the root.
        o.transform.parent = parent?.transform;
        // An inactive object also hides its children through activeInHierarchy, so txtUnzip stays
        // hidden while unzippingg is inactive.
        o.SetActive(active);
        return o;
    }

    static Text Label(string name, GameObject parent = null)
    {
        Text text = Make(name, parent).AddComponent<Text>();
        // A label starts out showing its own name, so one the scripts never change prints as
        // "NAME: NAME", the form the tests look for.
        text.text = name;
        return text;
    }

    static Image Picture(string name, GameObject parent = null, bool active = true)
    {
        Image image = Make(name, parent, active).AddComponent<Image>();
        image.sprite = new Sprite { name = name };
        return image;
    }

    static Button Click(string name, Action onClick, GameObject parent = null, bool active = true)
    {
        Button button = Make(name, parent, active).AddComponent<Button>();
        button.onClick = onClick;
        // The label child is named NAME plus "Text" and shows NAME; Screen skips it and prints its
        // text on the button's row.
        Label(name + "Text", button.gameObject).text = name;
        return button;
    }

    static void BuildStartGame()
    {
        GameObject menu = Make("StartGame");
        menu.AddComponent<AudioSource>();
        StartGame start = menu.AddComponent<StartGame>();
        start.imglogo = Picture("imglogo");
        start.imglogo.transform.position = new Vector3(0, 10, 0);
        start.imgNew = Picture("imgNew");
        start.imgNew.transform.localScale = Vector3.zero;
        start.SoundOn = new Sprite { name = "SoundOn" };
        start.SoundOff = new Sprite { name = "SoundOff" };
        start.imgSound = Picture("imgSound");
        start.imgSound.sprite = start.SoundOn;
        start.unzippingg = Make("unzippingg", null, false);
        start.txtUnzip = Label("txtUnzip", start.unzippingg);
        start.anim = Make("anim").AddComponent<Animator>();
        start.anim.enabled = false;
        start.url = "com.example.songquiz";
        Click("GoToGame", start.GoToGame);
        Click("GoiBaihat", start.GoiBaihat);
        Click("btnSound", start.btnSound);
        Click("Rate5Star", start.Rate5Star);
    }

    static void BuildGamePlay()
    {
        var db = Make("SimpleSQLManager").AddComponent<SimpleSQL.SimpleSQLManager>();
        db.databaseFile = Path.Combine(AppContext.BaseDirectory, "Data", "songs.db");
        // The manager is set before Awake runs, since Player.Frame calls Awake only after this
        // builder returns; GetData's Awake queries through it.
        Make("GetData").AddComponent<GetData>().dbManager = db;
        GameObject sound = Make("ControllSound");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<ControllSound>().clips = Enum.GetNames<SoundGame>().Select(n => new AudioClip { name = n }).ToArray();
        HandleMusics musics = Make("HandleMusics").AddComponent<HandleMusics>();
        musics.imgBgRotate = Picture("imgBgRotate");
        musics.imgbgPlay = Picture("imgbgPlay");
        Click("StartSound", () => musics.StartSound(3f));

        HandleGamePlay game = Make("HandleGamePlay").AddComponent<HandleGamePlay>();
        game.dbManager = db;
        game.CurrentLevel = Label("CurrentLevel");
        game.txtCD = Label("txtCD");
        game.txtdel = Label("txtdel");
        game.txtopen = Label("txtopen");
        game.txtnextlv = Label("txtnextlv");
        game.imgSongName = Picture("imgSongName", null, false);
        game.imgSinggerName = Picture("imgSinggerName", null, false);
        game.arrayanswer = Make("arrayanswer");
        // Each lambda captures its own Select argument i, so DapAn5 calls ReMove(5). All 16 slots
        // are built inactive under arrayanswer, while the 16 TraLoi tiles start visible.
        game.DapAn = Enumerable.Range(0, 16).Select(i => Click("DapAn" + i, () => game.ReMove(i), game.arrayanswer, false)).ToArray();
        game.TraLoi = Enumerable.Range(0, 16).Select(i => Click("TraLoi" + i, () => game.SelectDapAn(i))).ToArray();
        Click("RemoveSymbol", game.RemoveSymbol);
        Click("OpenSymbol", game.OpenSymbol);
        Click("ClearAlpha", game.ClearAlpha);
        Click("FadeAds", game.FadeAds);
        Click("FadeLikeFanpage", game.FadeLikeFanpage);
        Click("BacktoMenu", game.BacktoMenu);
        game.ShowAns = Make("ShowAns");
        game.ShowAns.transform.position = new Vector3(10, 0, 0);
        game.txtDapAn = Label("txtDapAn", game.ShowAns);
        Click("NextLevel", game.NextLevel, game.ShowAns);
        game.FadeAns = Make("FadeAns");
        // With pnAds inactive, Khung and the two confirm labels and two buttons inside it stay
        // hidden.
        game.pnAds = Make("pnAds", null, false);
        game.Khung = Make("Khung", game.pnAds);
        game.Khung.transform.position = new Vector3(0, 10, 0);
        game.txtConfirmAds = Label("txtConfirmAds", game.Khung);
        game.txtConfirmLike = Label("txtConfirmLike", game.Khung);
        Click("ShowAds25s", game.ShowAds25s, game.Khung);
        Click("FadeOutAds", game.FadeOutAds, game.Khung);
    }
}
