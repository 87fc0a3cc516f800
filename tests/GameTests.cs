using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game as the start joins it (scenes on the engine stand-in, clicks on the
/// named buttons, frames run) on a data folder of its own.
/// </summary>
public class GameTests
{
    /// <summary>
    /// This collects every line the test's code prints; Count searches it from the start of the
    /// test.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets a fresh folder with no saved
    /// prefs and no unpacked audio.
    /// </summary>
    readonly string data = Directory.CreateTempSubdirectory("player").FullName;

    public GameTests()
    {
        Console.SetOut(output);
    }

    /// <summary>A new run of the app: the scripts' statics start over, as in a new process.</summary>
    void Launch(bool run = true)
    {
        // Every static field of every MonoBehaviour subclass in the scripts' assembly goes back to
        // its default: 0 or false for value types, null otherwise. Otherwise a static such as
        // GetData.getdata would still point at the last run's object, and the new GetData's Awake
        // would skip reading the songs.
        foreach (FieldInfo f in typeof(StartGame).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour)))
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }
        Host.Launch(data);
        // Passing false leaves the menu queued but not built, so a test can step frames by hand.
        if (run)
        {
            Host.Run();
        }
    }

    static string[] Do(string line)
    {
        Host.Do(line);
        Host.Run();
        // The screen is split into single lines so a test can look for a whole line such as
        // "txtdel: 9".
        return Host.Screen().Split('\n');
    }

    static T Get<T>(string name) where T : class
    {
        // This takes the first object of that name, active or not, and throws if there is none.
        return Player.objects.First(o => o.name == name).GetComponent<T>();
    }

    static IEnumerable<GameObject> Shown(string prefix)
    {
        // Only active buttons count, so "DapAn" matches the slots that are shown and "TraLoi" the
        // tiles that are left.
        return Player.objects.Where(o => o.name.StartsWith(prefix) && o.activeInHierarchy && o.GetComponent<Button>() != null);
    }

    static string Letters(string prefix)
    {
        // Player.objects is in creation order, so for DapAn the letters come out slot by slot from
        // left to right.
        return string.Concat(Shown(prefix).Select(o => o.GetComponentInChildren<Text>().text));
    }

    static void Spell(string word)
    {
        foreach (char c in word)
        {
            // This clicks the first shown tile labelled with that letter; First throws, failing
            // the test, when there is none.
            Do("click " + Shown("TraLoi").First(o => o.GetComponentInChildren<Text>().text == "" + c).name);
        }
    }

    int Count(string printed)
    {
        // Escaping makes the "?" and "." in URLs match literally.
        return Regex.Matches(output.ToString(), Regex.Escape(printed)).Count;
    }

    [Fact]
    public void FirstLaunchUnpacksTheAudioPackAndALaterOneSkipsIt()
    {
        Launch(false);
        // A single frame builds the menu and runs its Awake and Start, which is when the unzip
        // label should be showing.
        Player.Frame();
        Assert.True(Get<Text>("txtUnzip").gameObject.activeInHierarchy);
        Assert.StartsWith("Dang Giai Nen", Get<Text>("txtUnzip").text);
        Host.Run();
        Assert.True(File.Exists(Path.Combine(data, "Audio", "song1.wav")));
        Assert.Equal("cd2.zip", PlayerPrefs.GetString("zipname"));
        Assert.False(Get<Text>("txtUnzip").gameObject.activeInHierarchy);
        // The second launch uses the same folder, whose saved zipname and Audio files remain, so
        // the label should stay hidden.
        Launch(false);
        Player.Frame();
        Assert.False(Get<Text>("txtUnzip").gameObject.activeInHierarchy);
    }

    [Fact]
    public void MenuSetsTheHintsOnceStartsTheSdkOnceAndPlaysTheIntro()
    {
        Launch();
        Assert.Equal(4.8f, Get<Image>("imglogo").transform.position.y);
        Assert.Equal(1f, Get<Image>("imgNew").transform.localScale.y);
        Assert.True(Get<Animator>("anim").enabled);
        Assert.Contains("txtdel: 10", Do("click GoToGame"));
        Do("click RemoveSymbol");
        Do("click BacktoMenu");
        Assert.Contains("txtCD: CD1", Do("click GoToGame"));
        // The hint count should still be 9 after going back to the menu and into the game again,
        // not reset to 10.
        Assert.Contains("txtdel: 9", Host.Screen().Split('\n'));
        // The SDK should be started once per launch, however often the menu is shown.
        Assert.Equal(1, Count("startSDK SDK_APP_ID"));
        Launch();
        Assert.Contains("txtCD: CD1", Do("click GoToGame"));
        Assert.Contains("txtdel: 9", Host.Screen().Split('\n'));
        Assert.Equal(2, Count("startSDK SDK_APP_ID"));
    }

    [Fact]
    public void SoundButtonTurnsTheMusicOffAndOnAndIsRemembered()
    {
        Launch();
        Do("click btnSound");
        Do("click GoToGame");
        Assert.Contains("imgSound: SoundOff", Do("click BacktoMenu"));
        Assert.False(Get<AudioSource>("StartGame").enabled);
        Launch();
        Assert.Contains("imgSound: SoundOff", Host.Screen().Split('\n'));
        Assert.Contains("imgSound: SoundOn", Do("click btnSound"));
        Assert.True(Get<AudioSource>("StartGame").enabled);
    }

    [Fact]
    public void MenuButtonsOpenTheGameTheStorePageAndQuit()
    {
        Launch();
        Assert.Contains("CurrentLevel: 1", Do("click GoToGame"));
        Do("click BacktoMenu");
        Assert.Contains("GoToGame: GoToGame", Do("click GoiBaihat"));
        Do("click Rate5Star");
        Assert.Equal(1, Count("open https://play.google.com/store/apps/details?id=com.example.songquiz"));
        // There is no Run here: the single frame that Host.Do runs for the key should already set
        // the quit flag.
        Host.Do("key Escape");
        Assert.True(Player.quit);
    }

    [Fact]
    public void GameStartShowsTheLevelCdHintsSlotsAndTiles()
    {
        Launch();
        string[] screen = Do("click GoToGame");
        Assert.Subset(screen.ToHashSet(), new HashSet<string> { "CurrentLevel: 1", "txtCD: CD1", "txtdel: 10", "txtopen: 10", "imgSongName: imgSongName" });
        Assert.DoesNotContain("imgSinggerName: imgSinggerName", screen);
        Assert.Equal(7, Shown("DapAn").Count());
        string tiles = Letters("TraLoi");
        Assert.Equal(16, tiles.Length);
        foreach (char c in "MUADONG")
        {
            // Removing each letter of MUADONG once throws if one is missing, so the 16 tiles must
            // hold the answer's letters at least as often as it uses them.
            tiles = tiles.Remove(tiles.IndexOf(c), 1);
        }
        Assert.Equal(0.5f, Get<Transform>("arrayanswer").position.x);
    }

    [Fact]
    public void TilesFillTheSlotsAndTheRightAnswerWinsOnce()
    {
        Launch();
        Do("click GoToGame");
        Spell("MUAD");
        Assert.Equal("MUAD", Letters("DapAn"));
        // Each of the four clicks should play one tapSelect.
        Assert.Equal(4, Count("play tapSelect"));
        Spell("ONG");
        Assert.Equal(1, Count("play passLevel"));
        Assert.Equal(0f, Get<Transform>("ShowAns").position.x);
        Assert.False(Get<Transform>("FadeAns").gameObject.activeInHierarchy);
        Assert.Equal(0f, Get<Transform>("DapAn0").eulerAngles.z);
        GameObject left = Shown("TraLoi").First();
        // With the row full, a further tile click should change nothing.
        Do("click " + left.name);
        Assert.True(left.activeInHierarchy);
        Assert.Equal("MUADONG", Letters("DapAn"));
    }

    [Fact]
    public void AFullWrongRowPlaysWrong()
    {
        Launch();
        Do("click GoToGame");
        // The seven alphabetically first tiles, in that order, can't spell MUADONG, whose letters
        // are not sorted, so this fills the row with a wrong answer.
        foreach (GameObject tile in Shown("TraLoi").OrderBy(o => o.GetComponentInChildren<Text>().text).Take(7).ToList())
        {
            Do("click " + tile.name);
        }
        Assert.Equal(1, Count("play wrong"));
        Assert.Equal(0, Count("play passLevel"));
    }

    [Fact]
    public void ASlotGivesItsTileBackButARevealedLetterStays()
    {
        Launch();
        Do("click GoToGame");
        Spell("M");
        Do("click DapAn0");
        Assert.Equal(16, Shown("TraLoi").Count());
        Assert.Equal("", Get<Text>("DapAn0Text").text);
        Do("click OpenSymbol");
        // The slot filled by OpenSymbol should ignore a click, so the U spelled next lands after
        // it.
        Do("click DapAn0");
        Spell("U");
        Assert.Equal("MU", Letters("DapAn"));
    }

    [Fact]
    public void RemoveSymbolHidesATileNotInTheAnswerUntilNoneAreLeft()
    {
        Launch();
        Do("click GoToGame");
        List<GameObject> tiles = Shown("TraLoi").ToList();
        Assert.Contains("txtdel: 9", Do("click RemoveSymbol"));
        GameObject gone = tiles.Except(Shown("TraLoi")).Single();
        Assert.DoesNotContain(gone.GetComponentInChildren<Text>().text, "MUADONG");
        PlayerPrefs.SetInt("del", 2);
        // The stored count is changed between clicks; one more removal should bring it to 0.
        Assert.Contains("txtdel: 0", Do("click RemoveSymbol"));
        Assert.Contains("txtConfirmAds: txtConfirmAds", Do("click RemoveSymbol"));
        // The third click should hide no tile: 16 minus the two removed gives 14.
        Assert.Equal(14, Letters("TraLoi").Length);
    }

    [Fact]
    public void OpenSymbolWritesTheRightLetterInRedUntilNoneAreLeft()
    {
        Launch();
        Do("click GoToGame");
        Spell("M");
        Assert.Contains("txtopen: 9", Do("click OpenSymbol"));
        Text slot = Get<Text>("DapAn1Text");
        Assert.Equal("U", slot.text);
        Assert.Equal(Color.red, slot.color);
        // 14 = 16 minus the M tile used and the U tile taken by the reveal.
        Assert.Equal(14, Shown("TraLoi").Count());
        PlayerPrefs.SetInt("open", 1);
        Assert.Contains("txtConfirmAds: txtConfirmAds", Do("click OpenSymbol"));
        Assert.Equal("MU", Letters("DapAn"));
    }

    [Fact]
    public void ClearAlphaEmptiesTheSlotsButRevealedOnes()
    {
        Launch();
        Do("click GoToGame");
        Spell("MU");
        Do("click OpenSymbol");
        Do("click ClearAlpha");
        Assert.Equal("A", Letters("DapAn"));
        // 15 = 16 minus the A tile taken by the reveal: the M and U tiles come back when the slots
        // are cleared.
        Assert.Equal(15, Shown("TraLoi").Count());
        Spell("M");
        Assert.Equal("A", Get<Text>("DapAn2Text").text);
    }

    [Fact]
    public void AdPromptRewardsHintsOrOpensTheFanPage()
    {
        Launch();
        Do("click GoToGame");
        string[] screen = Do("click FadeAds");
        Assert.Contains("txtConfirmAds: txtConfirmAds", screen);
        Assert.DoesNotContain("txtConfirmLike: txtConfirmLike", screen);
        screen = Do("click ShowAds25s");
        Assert.Subset(screen.ToHashSet(), new HashSet<string> { "txtdel: 12", "txtopen: 12" });
        Assert.False(Get<Transform>("pnAds").gameObject.activeInHierarchy);
        Assert.Contains("txtConfirmLike: txtConfirmLike", Do("click FadeLikeFanpage"));
        Do("click ShowAds25s");
        Assert.Equal(1, Count("open https://www.facebook.com/ExampleFanpage/?fref=ts"));
        Assert.DoesNotContain("txtConfirmLike: txtConfirmLike", Do("click FadeOutAds"));
    }

    [Fact]
    public void NextLevelPlaysTheNextSongAndBacktoMenuReturns()
    {
        Launch();
        Do("click GoToGame");
        Spell("MUADONG");
        Assert.Contains("CurrentLevel: 2", Do("click NextLevel"));
        // The second song should give 8 slots for its 8 letters.
        Assert.Equal(8, Shown("DapAn").Count());
        Spell("BIENXANH");
        string[] screen = Do("click NextLevel");
        Assert.Contains("imgSinggerName: imgSinggerName", screen);
        Assert.DoesNotContain("imgSongName: imgSongName", screen);
        Assert.Equal(0.9f, Get<Transform>("arrayanswer").position.x);
        Assert.Contains("GoToGame: GoToGame", Do("click BacktoMenu"));
    }

    [Fact]
    public void PlayButtonFillsWhileSpinningAndIgnoresASecondCall()
    {
        Launch();
        Do("click GoToGame");
        Image fill = Get<Image>("imgBgRotate");
        Host.Do("click StartSound");
        for (int i = 0; i < 75; i++)
        {
            Player.Frame();
        }
        // 75 frames of 0.02 s is 1.5 s, half of the 3 s passed to StartSound, hence a fill of
        // about 0.5.
        Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
        Assert.NotEqual(0f, Get<Transform>("imgbgPlay").eulerAngles.z);
        Host.Do("click StartSound");
        Player.Frame();
        // A second call while it is spinning should leave the fill where it was.
        Assert.InRange(fill.fillAmount, 0.45f, 0.55f);
        Host.Run();
        Assert.InRange(fill.fillAmount, 0.98f, 1f);
    }

    [Fact]
    public void RsaManagerEncryptsTheSameTextAlikeAndDecryptsIt()
    {
        RSAManager rsa = new RSAManager();
        string secret = rsa.Encrypt("Mùa Đông");
        Assert.NotEqual("Mùa Đông", secret);
        Assert.Equal(secret, new RSAManager().Encrypt("Mùa Đông"));
        Assert.Equal("Mùa Đông", rsa.Decrypt(secret));
        // Text that is not ciphertext should come back unchanged.
        Assert.Equal("not ciphertext", rsa.Decrypt("not ciphertext"));
    }
}
