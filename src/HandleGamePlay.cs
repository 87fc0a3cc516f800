/*
 * Runs one level of a letter-tile quiz. Start takes the current question from GetData, strips and
 * uppercases its answer, deals its letters plus random padding onto the shuffled TraLoi tile
 * buttons, and shows empty DapAn answer slots. Tapping a tile (SelectDapAn) fills the first free
 * slot, and tapping a slot (ReMove) gives its tile back. The two hints spend PlayerPrefs counts to
 * hide a wrong tile or to reveal a letter. All these handlers share slots, vitri, checkdel, nd,
 * tiles and answer; when the typed slots equal the answer, ShowAnser plays the win effect, and
 * with no hints left an ad panel offers more.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Advertisements;
public class HandleGamePlay : MonoBehaviour
{
    /// <summary>
    /// Awake sets this while none is live; Unity's == null is also true for a destroyed object, so
    /// the instance in a reloaded scene replaces the old one.
    /// </summary>
    public static HandleGamePlay hg;
    /// <summary>
    /// Answer slot buttons: DapAn[j] shows slots[j], and Start turns on only the first
    /// answer-length of them.
    /// </summary>
    public Button[] DapAn;
    /// <summary>
    /// Tile buttons: TraLoi[j] shows tiles[j], and a hidden button is how a tile counts as used.
    /// </summary>
    public Button[] TraLoi;
    private string alpha = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    /// <summary>
    /// Working copy of the answer that Start pads and then empties while dealing tiles, so it is
    /// empty once Start ends.
    /// </summary>
    private string dapan;
    /// <summary>
    /// Concatenation of slots as last rebuilt by SelectDapAn or OpenSymbol; ReMove and ClearAlpha
    /// do not refresh it.
    /// </summary>
    private string nd = string.Empty;
    /// <summary>
    /// Shuffled letters, one for each tile button index.
    /// </summary>
    private string tiles = string.Empty;
    [Header("Show Text")]
    public Text txtDapAn;
    public Text CurrentLevel;
    public Text txtCD;
    public Text txtdel;
    public Text txtopen;
    public Text txtnextlv;
    public Text txtConfirmAds;
    public Text txtConfirmLike;
    public Image imgSongName;
    public Image imgSinggerName;
    [Header("Panel Ads")]
    public GameObject pnAds;
    public GameObject Khung;
    /// <summary>
    /// Spaceless upper-case answer that nd is compared against.
    /// </summary>
    private string answer;
    private List<tbsong_lv1> dsach;
    /// <summary>
    /// True for slots filled by OpenSymbol; ReMove and ClearAlpha leave those slots alone.
    /// </summary>
    private bool[] checkdel;
    /// <summary>
    /// Letter in each slot. Empty means never filled and "\0" means cleared, so the letters after a
    /// cleared slot keep their positions when nd is rebuilt.
    /// </summary>
    private string[] slots;
    /// <summary>
    /// Index of the tile button whose letter sits in each slot, used to show that tile again.
    /// </summary>
    private int[] vitri;
    public GameObject ShowAns;
    public GameObject FadeAns;
    private int del;
    private int open;
    private bool unsolved = true;
    public SimpleSQL.SimpleSQLManager dbManager;
    public GameObject arrayanswer;

    /// <summary>
    /// Chooses what ShowAds25s does: true plays a rewarded ad, false opens the fanpage link.
    /// </summary>
    private bool OptionAds;
    private void Awake()
    {
        if (hg == null)
        {
            hg = this;
        }
    }

    private void Start()
    {
        // Stored counts sit one above the shown number, so a stored 11 shows 10; the hint methods
        // spend only while the stored value is above 1.
        txtdel.text = "" + (PlayerPrefs.GetInt("del") - 1);
        txtopen.text = "" + (PlayerPrefs.GetInt("open") - 1);
        txtnextlv.text = "" + (PlayerPrefs.GetInt("nextlv") - 1);
        // The level must be a valid index into this list.
        dsach = GetData.getdata.ques;
        CurrentLevel.text = "" + (GetData.getdata.level + 1);

        txtCD.text = GetCD();
        string answerText = dsach[GetData.getdata.level].answer;
        Debug.Log("so phan tu:" + dsach.Count);
        Debug.Log("Dap An:" + answerText);
        answerText = answerText.Trim();
        // Removes every space: the first space found triggers Replace, which drops all of them at
        // once, so "Hello World" becomes "HELLOWORLD" after ToUpper.
        for (int j = 0; j < answerText.Length; j++)
        {
            if (answerText[j].Equals(' '))
            {
                answerText = answerText.Replace("" + answerText[j], "");
                Debug.Log(j);
            }
        }
        answerText = answerText.Trim();
        answerText = answerText.ToUpper();
        answer = dapan = answerText;
        // checkdel, slots and vitri are all indexed by answer slot and must stay the answer's
        // length; vitri uses 100 to mean the slot holds no tile.
        checkdel = new bool[answerText.Length];
        for (int j = 0; j < checkdel.Length; j++)
        {
            checkdel[j] = false;
        }
        slots = new string[answerText.Length];
        for (int j = 0; j < slots.Length; j++)
        {
            slots[j] = string.Empty;
        }
        vitri = new int[answerText.Length];
        for (int j = 0; j < slots.Length; j++)
        {
            vitri[j] = 100;
        }
        txtDapAn.text = "Đáp Án: " + dsach[GetData.getdata.level].vietname;
        Debug.Log("Cau hoi:" + dsach[0].category + "va cau tra loi:" + answerText);
        // DapAn must have at least as many buttons as the answer has letters.
        for (int j = 0; j < dapan.Length; j++)
        {
            DapAn[j].gameObject.SetActive(true);
            DapAn[j].gameObject.GetComponentInChildren<Text>().text = string.Empty;
        }
        // Pads with random letters up to 16 tiles; an answer of 16 or more letters gets no
        // padding, and TraLoi must have at least tiles.Length buttons.
        while (dapan.Length < 16)
        {
            int j = Random.Range(0, alpha.Length);
            dapan += alpha[j];
        }
        // Draws a random remaining character each pass, so tiles is a shuffle of the answer plus
        // padding.
        while (dapan.Length > 0)
        {
            int j = Random.Range(0, dapan.Length);
            tiles += dapan[j];
            dapan = dapan.Remove(j, 1);
        }

        for (int j = 0; j < tiles.Length; j++)
        {
            TraLoi[j].gameObject.GetComponentInChildren<Text>().text = "" + tiles[j];
        }
        // Any category other than "artist" shows the song-name image.
        if (dsach[GetData.getdata.level].category.Equals("artist"))
        {
            imgSinggerName.gameObject.SetActive(true);
        }
        else
        {
            imgSongName.gameObject.SetActive(true);
        }

        CanGiua(answer);
    }

    /// <summary>
    /// Turns the stored archive name into a disc label. "cd2.zip" becomes "cd2", its third
    /// character '2' parses to 2, and minus one gives "CD1". A name shorter than three characters,
    /// or one with a non-digit in that position, throws.
    /// </summary>
    private string GetCD()
    {
        string temp = PlayerPrefs.GetString("zipname").Replace(".zip", "").ToLower();
        int number = int.Parse("" + temp[2]);
        number--;
        return "CD" + number;
    }

    private void Update()
    {

    }

    /// <summary>
    /// Handles a tap on tile i. It puts tiles[i] into the first empty or cleared slot, records i in
    /// vitri, hides the tile, rebuilds nd from slots and redraws the slot texts. Once the row is
    /// full it checks for a win or plays the wrong sound.
    /// </summary>
    public void SelectDapAn(int i)
    {
        // A free slot exists while nd is shorter than the answer or while some slot holds the
        // cleared marker; otherwise the tap is ignored.
        if (nd.Length < answer.Length || slots.Contains(" ") || slots.Contains("\0"))
        {
            for (int j = 0; j < slots.Length; j++)
            {
                if (slots[j].Equals(string.Empty) || slots[j].Equals("\0"))
                {
                    slots[j] = "" + tiles[i];
                    vitri[j] = i;
                    break;
                }
            }
            TraLoi[i].gameObject.SetActive(false);
            string temp = string.Empty;
            // A cleared slot adds a "\0" character rather than nothing, so temp[j] still lines up
            // with slot j.
            for (int j = 0; j < slots.Length; j++)
            {
                temp += slots[j];
            }
            nd = temp;
            for (int j = 0; j < temp.Length; j++)
            {
                DapAn[j].gameObject.GetComponentInChildren<Text>().text = "" + temp[j];
            }
            ControllSound.cs.PlaySound(SoundGame.tapSelect);

            // unsolved goes false once solved, so the win runs once and later taps and hints do
            // nothing.
            if (nd.Equals(answer) && unsolved)
            {
                unsolved = false;
                ShowAnser();
            }
            else if (nd.Length == answer.Length)
            {
                if (!nd.Equals(answer))
                {
                    if (!nd.Contains("\0"))
                    {
                        Debug.Log(nd.Length);
                        ControllSound.cs.PlaySound(SoundGame.wrong);
                    }
                }
            }
            Debug.Log(temp);
            Debug.Log(nd.Length);
        }

    }

    /// <summary>
    /// Handles a tap on slot i. Unless a hint revealed that slot or the level is solved, it marks
    /// the slot cleared; if a tile was recorded there, it shows that tile again and blanks the slot
    /// text. It does not rebuild nd; the next tile tap or hint does.
    /// </summary>
    public void ReMove(int i)
    {
        if (!checkdel[i])
        {
            if (unsolved)
            {
                Debug.Log(slots[i]);
                slots[i] = "\0";
                if (vitri[i] != 100)
                {
                    TraLoi[vitri[i]].gameObject.SetActive(true);
                    vitri[i] = 100;
                    DapAn[i].gameObject.GetComponentInChildren<Text>().text = string.Empty;
                    string tmp = string.Empty;
                    for (int j = 0; j < slots.Length; j++)
                    {
                        tmp += slots[j];
                    }
                    Debug.Log(tmp);
                    ControllSound.cs.PlaySound(SoundGame.tapDelAlpha);
                }
                else
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// True when every string is empty, and also for a zero-length array.
    /// </summary>
    bool checkempty(string[] a)
    {
        for (int j = 0; j < a.Length; j++)
        {
            if (!a[j].Equals(string.Empty))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Hint that hides the first visible tile whose letter is not in the answer and spends one
    /// "del". If every visible tile is in the answer, nothing is hidden or spent, but the sound
    /// still plays. When the stored count is 1 or below, or the level is solved, it opens the ad
    /// panel instead.
    /// </summary>
    public void RemoveSymbol()
    {
        if (PlayerPrefs.GetInt("del") > 1 && unsolved)
        {
            for (int j = 0; j < TraLoi.Length; j++)
            {
                // Reads tiles[j] for every TraLoi index, so tiles must be at least as long as TraLoi.
                if (!answer.Contains("" + tiles[j]) && TraLoi[j].gameObject.activeInHierarchy)
                {
                    TraLoi[j].gameObject.SetActive(false);
                    Debug.Log("Vua xoa ki tu:" + tiles[j]);
                    PlayerPrefs.SetInt("del", PlayerPrefs.GetInt("del") - 1);
                    txtdel.text = "" + (PlayerPrefs.GetInt("del") - 1);
                    break;
                }
                else
                {
                    Debug.Log("CHua xoa dc");
                }
            }
            ControllSound.cs.PlaySound(SoundGame.tapDelAlpha);
        }
        else
        {
            FadeAds();
        }
    }

    /// <summary>
    /// Hint that writes the correct letter into the first empty or cleared slot and locks that slot
    /// with checkdel. It hides one visible tile with that letter and spends one "open" only when it
    /// finds such a tile. It then checks for a win and returns; when the stored count is 1 or
    /// below, it falls through to the ad panel.
    /// </summary>
    public void OpenSymbol()
    {
        if (nd.Length <= answer.Length && PlayerPrefs.GetInt("open") > 1)
        {
            if (nd.Contains(string.Empty) || nd.Contains("\0"))
            {
                for (int j = 0; j < slots.Length; j++)
                {
                    if (slots[j].Equals(string.Empty) || slots[j].Equals("\0"))
                    {
                        slots[j] = "" + answer[j];
                        checkdel[j] = true;
                        for (int h = 0; h < TraLoi.Length; h++)
                        {
                            if (tiles[h].Equals(answer[j]) && TraLoi[h].gameObject.activeInHierarchy)
                            {
                                TraLoi[h].gameObject.SetActive(false);
                                PlayerPrefs.SetInt("open", PlayerPrefs.GetInt("open") - 1);
                                txtopen.text = "" + (PlayerPrefs.GetInt("open") - 1);
                                Debug.Log("Vua xoa ki tu:" + tiles[h]);
                                break;
                            }
                        }
                        break;
                    }
                }
                string temp = string.Empty;
                for (int j = 0; j < slots.Length; j++)
                {
                    temp += slots[j];
                }
                nd = temp;
                for (int j = 0; j < temp.Length; j++)
                {
                    DapAn[j].gameObject.GetComponentInChildren<Text>().text = "" + temp[j];
                    // Red marks the slots locked by this hint; other slots keep their colour.
                    if (checkdel[j] == true)
                    {
                        DapAn[j].gameObject.GetComponentInChildren<Text>().color = Color.red;
                    }
                }
                Debug.Log(temp);
                ControllSound.cs.PlaySound(SoundGame.openRight);

                if (nd.Equals(answer) && unsolved)
                {
                    unsolved = false;
                    ShowAnser();
                }
                return;
            }
        }
        Debug.Log("Deo xoa dc");
        FadeAds();

    }

    /// <summary>
    /// Advances the shared level and reloads the scene, whose Start then deals the next question.
    /// </summary>
    public void NextLevel()
    {
        GetData.getdata.level++;
        Application.LoadLevel("GamePlay");
    }

    /// <summary>
    /// Shifts the answer row's x so short answers sit nearer the middle, about half a unit further
    /// right for each letter fewer than 7; for example, 5 letters gives 1.4. Lengths outside 1 to 7
    /// leave the position as it is.
    /// </summary>
    private void CanGiua(string s)
    {
        if (s.Length == 7)
        {
            arrayanswer.transform.position = new Vector3(0.5f, arrayanswer.transform.position.y, arrayanswer.transform.position.z);
        }
        else
        {
            if (s.Length == 6)
            {
                arrayanswer.transform.position = new Vector3(0.9f, arrayanswer.transform.position.y, arrayanswer.transform.position.z);
            }
            else
            {
                if (s.Length == 5)
                {
                    arrayanswer.transform.position = new Vector3(1.4f, arrayanswer.transform.position.y, arrayanswer.transform.position.z);
                }
                else
                {
                    if (s.Length == 4)
                    {
                        arrayanswer.transform.position = new Vector3(1.9f, arrayanswer.transform.position.y, arrayanswer.transform.position.z);
                    }
                    else
                    {
                        if (s.Length == 3)
                        {
                            arrayanswer.transform.position = new Vector3(2.4f, arrayanswer.transform.position.y, arrayanswer.transform.position.z);
                        }
                        else
                        {
                            if (s.Length == 2)
                            {
                                arrayanswer.transform.position = new Vector3(2.9f, arrayanswer.transform.position.y, arrayanswer.transform.position.z);
                            }
                            else
                            {
                                if (s.Length == 1)
                                {
                                    arrayanswer.transform.position = new Vector3(3.5f, arrayanswer.transform.position.y, arrayanswer.transform.position.z);
                                }
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Marks every slot not locked by a hint as cleared, blanks those slot texts, shows each tile
    /// recorded in vitri again and resets that record. It does nothing once the level is solved and
    /// leaves nd for the next tap or hint to rebuild.
    /// </summary>
    public void ClearAlpha()
    {
        if (unsolved)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (checkdel[i] == false)
                {
                    slots[i] = "\0";
                }
            }
            for (int i = 0; i < answer.Length; i++)
            {
                if (checkdel[i] == false)
                {
                    DapAn[i].gameObject.SetActive(true);
                    DapAn[i].gameObject.GetComponentInChildren<Text>().text = string.Empty;
                }
            }
            // Slots filled by OpenSymbol hold no vitri record, so the tiles hidden for them stay
            // hidden.
            for (int i = 0; i < answer.Length; i++)
            {
                Debug.Log(vitri[i]);
                if (vitri[i] == 100)
                {
                    continue;
                }
                TraLoi[vitri[i]].gameObject.SetActive(true);
                vitri[i] = 100;
            }
        }
    }

    /// <summary>
    /// Win effect: hides FadeAns, slides ShowAns to x = 0 in half a second, plays the pass sound
    /// and rocks each answer slot.
    /// </summary>
    public void ShowAnser()
    {
        FadeAns.SetActive(false);
        iTween.MoveTo(ShowAns, iTween.Hash("x", 0, "time", 0.5f, "easetype", iTween.EaseType.linear));
        ControllSound.cs.PlaySound(SoundGame.passLevel);
        for (int i = 0; i < answer.Length; i++)
        {
            StartCoroutine(RotateVictory(DapAn[i].gameObject));
        }
    }

    public void BacktoMenu()
    {
        Application.LoadLevel("StartGame");
    }

    /// <summary>
    /// Rocks g to +20 and -20 degrees four times at 0.1 s per swing, about 0.8 s in all, then sets
    /// its rotation back to zero so no tilt is left.
    /// </summary>
    IEnumerator RotateVictory(GameObject g)
    {
        for (int i = 0; i < 4; i++)
        {
            iTween.RotateTo(g, iTween.Hash("z", 20, "time", 0.1f, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.1f);
            iTween.RotateTo(g, iTween.Hash("z", -20, "time", 0.1f, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.01f);
        g.transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Shows the panel with the ad prompt and sets OptionAds so the confirm button plays an ad;
    /// FadeLikeFanpage does the same with the fanpage prompt.
    /// </summary>
    public void FadeAds()
    {
        pnAds.SetActive(true);
        iTween.MoveTo(Khung, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        txtConfirmAds.gameObject.SetActive(true);
        txtConfirmLike.gameObject.SetActive(false);
        OptionAds = true;
    }

    public void FadeLikeFanpage()
    {
        pnAds.SetActive(true);
        iTween.MoveTo(Khung, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        txtConfirmAds.gameObject.SetActive(false);
        txtConfirmLike.gameObject.SetActive(true);
        OptionAds = false;
    }

    public void FadeOutAds()
    {
        StartCoroutine(FadeOutFrameAds());
    }

    /// <summary>
    /// Slides the frame up out of view and waits the tween's 0.5 s before hiding the panel, so the
    /// slide can be seen.
    /// </summary>
    IEnumerator FadeOutFrameAds()
    {
        iTween.MoveTo(Khung, iTween.Hash("y", 10f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
        yield return new WaitForSeconds(0.5f);
        pnAds.SetActive(false);
    }

    /// <summary>
    /// Confirm button of the panel. In ad mode it shows a rewarded video only when ads are
    /// supported and one is ready, and otherwise does nothing; in fanpage mode it opens the page
    /// URL.
    /// </summary>
    public void ShowAds25s()
    {
        if (OptionAds)
        {
            Debug.Log("Show Ads");
            if (Advertisement.isSupported)
            {
                if (Advertisement.IsReady())
                {
                    ShowOptions opt = new ShowOptions();
                    opt.resultCallback = HandleShowResult;
                    Advertisement.Show("rewardedVideo", opt);
                }
            }
        }
        else
        {
            Debug.Log("Like fanpage");
            Application.OpenURL("https://www.facebook.com/ExampleFanpage/?fref=ts");
        }
    }

    /// <summary>
    /// Each listed result, whether finished, failed or skipped, adds 2 to both hint counts,
    /// refreshes both labels with the stored-minus-one rule and closes the panel.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
            case ShowResult.Failed:
            case ShowResult.Skipped:
                PlayerPrefs.SetInt("open", PlayerPrefs.GetInt("open") + 2);
                PlayerPrefs.SetInt("del", PlayerPrefs.GetInt("del") + 2);
                txtdel.text = "" + (PlayerPrefs.GetInt("del") - 1);
                txtopen.text = "" + (PlayerPrefs.GetInt("open") - 1);
                FadeOutAds();
                break;
        }
    }

}
