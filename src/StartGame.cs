/*
 * Runs the menu scene. On a launch with no Audio folder it copies the bundled cd2.zip out of the
 * app package, unzips it into persistent storage and records its name, showing an animated message
 * meanwhile. A static counter makes the ad and SDK setup run once per process, even when the scene
 * is reloaded. It also seeds the hint counts, drops in the logo, toggles sound and loads the other
 * scenes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using SDK.Api;
using UnityEngine.Advertisements;

public class StartGame : MonoBehaviour
{
    public Image imglogo;
    public Image imgNew;
    public Image imgSound;
    public Sprite SoundOn;
    public Sprite SoundOff;
    public GameObject unzippingg;
    public Text txtUnzip;
    public Animator anim;
    public string url;
    private string zipfilePath = string.Empty;

    private static SDKControl sdkControl = null;
    /// <summary>
    /// Static, so it survives scene reloads and lets the setup in Awake run only once.
    /// </summary>
    static int countPlay = 0;
    void Awake()
    {

        // Extraction runs on each Awake until the Audio folder exists.
        if (!Directory.Exists(Application.persistentDataPath + "/Audio"))
        {
            StartCoroutine(GiaiNenCD3());
        }
        StartCoroutine(DropLogo());
        if (countPlay == 0)
        {
            sdkControl = new SDKControl();
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize("UNITY_ADS_GAME_ID");
            }
            sdkControl.startSDK("SDK_APP_ID");
            countPlay++;
        }

        setPlayerPref();
        // Any nonzero sound value means muted; btnSound stores 1 for off.
        if (PlayerPrefs.GetInt("sound") != 0)
        {
            imgSound.sprite = SoundOff;
            GetComponent<AudioSource>().enabled = false;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }


    IEnumerator DropLogo()
    {
        iTween.MoveTo(imglogo.gameObject, iTween.Hash("y", 4.8f, "time", 1f, "easetype", iTween.EaseType.easeInQuint));
        yield return new WaitForSeconds(1.5f);
        iTween.ScaleTo(imgNew.gameObject, iTween.Hash("x", 1, "y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutElastic));
        yield return new WaitForSeconds(0.7f);
        anim.enabled = true;
    }

    public void GoToGame()
    {
        Application.LoadLevel("GamePlay");
    }

    #region Goi Bai
    public void GoiBaihat()
    {
        Application.LoadLevel("GoiBaihat");
    }
    #endregion

    private void setPlayerPref()
    {
        // A missing string key reads as empty, so each count is set to 11 (shown as 10) once. The
        // separate marker keys stop a count that later drops to 0 from being seeded again.
        if (PlayerPrefs.GetString("del123") == string.Empty)
        {
            Debug.Log("dellllllllllllllllll");
            PlayerPrefs.SetInt("del", 11);
            PlayerPrefs.SetString("del123", "asdasd");
        }
        if (PlayerPrefs.GetString("open123") == string.Empty)
        {
            Debug.Log("opennnnnnnnnnnnnnn");
            PlayerPrefs.SetInt("open", 11);
            PlayerPrefs.SetString("open123", "asda");
        }
        if (PlayerPrefs.GetString("NextLevel123") == string.Empty)
        {
            PlayerPrefs.SetInt("nextlv", 11);
            PlayerPrefs.SetString("NextLevel123", "asdasdS");
        }
    }

    IEnumerator GiaiNenCD3()
    {
        IEnumerator loading = Loadding();
        // The IEnumerator is kept so that StopCoroutine below can end this same endless loop.
        StartCoroutine(loading);
        // Path into the Android package's assets. WWW reads it, and the bytes are written to the
        // cache so ZipUtil can unzip from a file path.
        zipfilePath = "jar:file://" + Application.dataPath + "!/assets/cd2.zip";
        if (File.Exists(zipfilePath))
        {
            Debug.Log("aaaaaaaaaaaaaaaa");
        }
        else
        {
            Debug.Log("nnnnnnnnnnnnnnnnnnn");
        }

        string exportLocation = Application.persistentDataPath + "/Audio";

        string zipPath = Application.temporaryCachePath + "/" + "cd2.zip";

        WWW ww = new WWW(zipfilePath);
        yield return ww;
        byte[] data = ww.bytes;
        File.WriteAllBytes(zipPath, data);

        ZipUtil.Unzip(zipPath, exportLocation);
        PlayerPrefs.SetInt("FirstRunGame", 123);
        StopCoroutine(loading);
        unzippingg.SetActive(false);

        // GetCD turns this name into "CD1".
        PlayerPrefs.SetString("zipname", HashURL.ZIPNAME2);
        File.Delete(zipPath);
    }

    IEnumerator Loadding()
    {
        unzippingg.SetActive(true);
        while (true)
        {
            // Each 0.6 s cycle shows one, then three, then six dots after the message.
            txtUnzip.text = "Dang Giai Nen";
            txtUnzip.text += ".";
            yield return new WaitForSeconds(0.2f);
            txtUnzip.text += "..";
            yield return new WaitForSeconds(0.2f);
            txtUnzip.text += "...";
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Flips the stored flag between 0 and 1 and turns this object's AudioSource on or off to
    /// match.
    /// </summary>
    public void btnSound()
    {
        if (PlayerPrefs.GetInt("sound") == 0)
        {
            imgSound.sprite = SoundOff;
            PlayerPrefs.SetInt("sound", 1);
            GetComponent<AudioSource>().enabled = false;
        }
        else
        {
            imgSound.sprite = SoundOn;
            PlayerPrefs.SetInt("sound", 0);
            GetComponent<AudioSource>().enabled = true;
        }
    }

    public void Rate5Star()
    {
        // url holds the store app id.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + url);
    }
}
