/*
 * Runs the game's session flow and keeps one static instance, so other components can read
 * counters and call static helpers such as AddDiamond, AddScore, AddChest and GameOver. Start
 * loads currency, best score, counters, the music setting and the unlocked difficulty from
 * PlayerPrefs. If SafePlayerPrefs reports that its keys were edited, it zeroes the protected
 * values instead, then shows the home panel. A round begins in StartGame; GameOver takes a
 * snapshot, OnScreenshot waits one second and may show an interstitial, and ShowGameOver then
 * picks a pop-up and updates the best score. Diamond changes are written to PlayerPrefs and sealed
 * with _spp.Save each time.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TalreNia.MobileSP;
using System.Linq;

public class GameManager : MonoBehaviour
{
    private enum OptionsBtn
    {
        None,
        Shop,
        Leaderboard,
        Settings,
        Rate,
        NoAds
    }

    /// <summary>
    /// Set in Awake; every static member dereferences it, so none of them may be called before this
    /// component's Awake has run.
    /// </summary>
    private static GameManager _instance;

    /// <summary>
    /// Shared by the continue video in Continue and the gift video in ShowRewardedVideo.
    /// </summary>
    private const BKAdsManager.RewardVideoPlacementNames REWARD_VIDEO_PLACEMENT = BKAdsManager.RewardVideoPlacementNames.DefaultRewardedVideo;

    /// <summary>
    /// Reads and writes a field of the instance rather than a static one; AddDiamond invokes it
    /// after every diamond change.
    /// </summary>
    public static Action OnAddGold
    {
        get
        {
            return _instance.onAddGold;
        }
        set
        {
            _instance.onAddGold = value;
        }
    }

    public static DogItems DogItems
    {
        get { return _instance._dogItems; }
    }
    public int Diamonds
    {
        get { return diamonds; }
    }

    public static int CurrentBrokenBox
    {
        get { return _instance._currentBrokenBox; }
    }
    /// <summary>
    /// The setter accumulates rather than assigns: assigning 3 adds 3 to the total, adds 1 to the
    /// per-round count whatever the value, and persists the total at once.
    /// </summary>
    public static int TotalBrokenBox
    {
        get
        {
            return _instance._totalBrokenBox;
        }
        set
        {
            _instance._currentBrokenBox++;
            _instance._totalBrokenBox += value;
            PlayerPrefs.SetInt("BrokenBox", _instance._totalBrokenBox);
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Accumulates like TotalBrokenBox: assigning 2 adds 2 to the running total and persists the
    /// new total immediately.
    /// </summary>
    public static int TotalBurstMine
    {
        get
        {
            return _instance._totalBurstMine;
        }
        set
        {
            _instance._totalBurstMine += value;
            PlayerPrefs.SetInt("BurstMine", _instance._totalBurstMine);
            PlayerPrefs.Save();
        }
    }
    public static int TotalGames
    {
        get
        {
            return _instance._totalGames;
        }
    }
    /// <summary>
    /// Accumulates in memory only; GameOver is where the total is written to the TotalTap key.
    /// </summary>
    public static int TotalTap
    {
        get
        {
            return _instance._totalTap;
        }
        set
        {
            _instance._totalTap += value;
        }
    }

    /// <summary>
    /// Unlike the other counters, this setter assigns directly; StartGame increments the backing
    /// field once per round.
    /// </summary>
    public static int CurrentGames
    {
        get { return _instance._currentGames; }
        set
        {
            _instance._currentGames = value;
        }
    }

    public static int GetDiamond()
    {
        return _instance.diamonds;
    }
    public static Difficulty UnlockedMode
    {
        get { return _instance._unlockedMode; }
    }

    public static Animator Stamps
    {
        get { return _instance.stamps; }
    }

    public static Animator[] Feedbacks
    {
        get { return _instance.feedbacks; }
    }

    public static int GoldPerChest
    {
        get { return _instance._goldPerChest; }
    }

    [Header("Panels")]
    public GameObject scorePanel;
    public GameObject startPanel;
    public GameObject endPanel;
    public GameObject creditsPanel;
    public GameObject shopPanel;
    public GameObject newDogPanel;
    public GameObject sharePanel;
    public GameObject continuePanel;
    public GameObject rateUsPanel;
    public GameObject chestPanel;
    public GameObject outroPanel;

    [Header("Options")]
    public GameObject leaderboardOpt;
    public GameObject shopOpt;
    public GameObject settingsOpt;
    public GameObject rateOpt;
    public GameObject noAdsOpt;
    [Header("Game")]
    public Dog dog;
    public Spawner spawner;
    public PauseMenu pauseMenu;
    public int boxCost;
    public int continueCost;
    public int minScoreToContinue;
    /// <summary>
    /// Score at which the continue panel was last offered; DisplayPopUps measures the gap from it,
    /// and only StartGame(true) sets it back to 0.
    /// </summary>
    private int _continueScore;
    [SerializeField]
    public int _goldPerChest;
    [SerializeField]
    private DogItems _dogItems;

    [Header("Score")]
    public Text points;
    public Text scoreText;
    public Text bestScoreText;
    public Text continueText;
    /// <summary>
    /// Countdown in whole seconds that runs while the dog has no lives; when it expires, a life is
    /// given back.
    /// </summary>
    private float _startTime = 59;
    private float _curTime = 59;
    private bool _newBest = false;

    [Header("Game Over")]
    public Text partyScoreTxt;
    public Text gameOverBestScoreText;
    public GameObject bestIconGO;
    public Image snapshotImg;
    public Texture2D waterMark;
    public ShareAndRate shareTool;
    public Animator camAnim;
    public Animator newDogBtn;
    public Animator viewAdsBtn;
    public Animator stamps;
    public Animator life;
    [SerializeField]
    private Animator[] feedbacks;
    public AnimTextValueChange animText;

    private Texture2D _savedScreenshot;
    private Texture2D _lastScreenshot;

    [Header("Settings")]
    public Image muteMusic;

    [Header("Settings")]
    public Image continueBar;

    private bool _musicMuted = false;
    private bool _noAds = false;

    private int diamonds;
    private int score;
    private int bestScore;
    private int restartCount = 0;
    private int _totalBrokenBox;
    private int _totalBurstMine;
    private int _currentBrokenBox;
    private int _totalGames;
    private int _currentGames;
    private int _totalTap;
    /// <summary>
    /// Chests collected during the round through AddChest; DisplayPopUps hands the count to the
    /// chest panel and zeroes it.
    /// </summary>
    private int _chestCount = 0;

    private Difficulty _unlockedMode;
    private float _elapsedTime = 0f;
    private float _totalContinue;

    [SerializeField]
    private MultiItems dogsGenerator;
    [SerializeField]
    private UnityEngine.UI.Extensions.HorizontalScrollSnap scrollSnap;

    public Button plusBtn;
    public Button minusBtn;

    public static System.Action<bool> OnRestart;
    public static System.Action OnStop;

    /// <summary>
    /// Built in Awake over the Diamond and BestScore keys; it is saved after each change to those
    /// keys, and Start asks it whether they were edited elsewhere.
    /// </summary>
    private SafePlayerPrefs _spp;

    [SerializeField]
    private DiDPurchase didPurchase;
    [SerializeField]
    private SelectOrBuy selectOrBuy;
    [SerializeField]
    private GameObject blocLimit;

    public GiftDisplayer giftDisplayer;
    private Action onAddGold;

    /// <summary>
    /// Assigns the instance and subscribes to authentication before any Start runs, so OnGplayAuth
    /// can fire early and still find the instance.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        _instance = this;
        _spp = new SafePlayerPrefs("ressources", new string[] { "Diamond", "BestScore" });

        GPlayManager.OnAuthenticate += OnGplayAuth;
    }

    private void Start()
    {
        bestScore = 0;
        diamonds = 0;
        _totalBrokenBox = 0;
        _totalBurstMine = 0;
        _currentBrokenBox = 0;
        _totalGames = 0;
        _currentGames = 0;
        _totalTap = 0;
        // On detected edits, both the best score and diamonds are forced to zero and re-sealed;
        // the music setting is rewritten from the field's default of false, because it has not
        // been read yet at this point.
        if (_spp.HasBeenEdited())
        {
            PlayerPrefs.SetInt("BestScore", 0);
            PlayerPrefs.SetInt("Diamond", 0);
            PlayerPrefs.SetString("MusicSetting", _musicMuted.ToString());
            _spp.Save();
        }
        else
        {
            if (PlayerPrefs.HasKey("BestScore"))
                bestScore = PlayerPrefs.GetInt("BestScore");
            else
                PlayerPrefs.SetInt("BestScore", 0);
            if (PlayerPrefs.HasKey("Diamond"))
                diamonds = PlayerPrefs.GetInt("Diamond");
            else
                PlayerPrefs.SetInt("Diamond", 0);
            _spp.Save();
        }

        // The value was stored through bool.ToString, so bool.Parse reads back the same True or
        // False text.
        if (PlayerPrefs.HasKey("MusicSetting"))
            _musicMuted = bool.Parse(PlayerPrefs.GetString("MusicSetting"));
        else
            PlayerPrefs.SetString("MusicSetting", _musicMuted.ToString());

        if (PlayerPrefs.HasKey("BrokenBox"))
            _totalBrokenBox = PlayerPrefs.GetInt("BrokenBox");
        else
        {
            PlayerPrefs.SetInt("BrokenBox", 0);
            _totalBrokenBox = 0;
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey("BurstMine"))
            _totalBurstMine = PlayerPrefs.GetInt("BurstMine");
        else
        {
            PlayerPrefs.SetInt("BurstMine", 0);
            _totalBurstMine = 0;
            PlayerPrefs.Save();
        }

        if(PlayerPrefs.HasKey("TotalTap"))
            _totalTap = PlayerPrefs.GetInt("TotalTap");
        else
        {
            PlayerPrefs.SetInt("TotalTap", 0);
            _totalTap = 0;
            PlayerPrefs.Save();
        }

        // The plus button is enabled only when the stored mode is above the enum's zero value;
        // minus starts disabled.
        if (PlayerPrefs.HasKey("UnlockedMode"))
        {
            _unlockedMode = (Difficulty)PlayerPrefs.GetInt("UnlockedMode");
            plusBtn.interactable = _unlockedMode > 0;
            minusBtn.interactable = false;
        }
        else
        {
            PlayerPrefs.SetInt("UnlockedMode", 0);
            _unlockedMode = Difficulty.Easy;
            PlayerPrefs.Save();
            minusBtn.interactable = plusBtn.interactable = false;
        }

        bestScoreText.text = "BEST " + bestScore + " m";
        points.text = diamonds.ToString();

        // Items must be restored before LoadDog, because LoadDog checks the Buyed flags; setting
        // _restored then releases TryRestore.
        _dogItems.RestoreItems();
        _restored = true;
        LoadDog();
        SoundManager.instance.Mute(_musicMuted);
        muteMusic.enabled = _musicMuted;
        ShowHome();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    private void OnGplayAuth()
    {
        StartCoroutine(TryRestore());
    }

    private bool _restored = false;

    /// <summary>
    /// Authentication may arrive before Start has restored the items. This coroutine polls at each
    /// frame end until _restored is true, then calls RestoreOrCreate once and exits.
    /// </summary>
    private IEnumerator TryRestore()
    {
        bool retry = true;
        while (retry)
        {
            if (_restored)
            {
                retry = false;
                GPlayManager.RestoreOrCreate();
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private void Update()
    {
        if (shopPanel.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape))
            ShowHome();

        if (spawner.isPlaying)
        {
            //timer
            if (dog.LifeCount == 0)
            {
                _elapsedTime += Time.deltaTime;
                continueText.enabled = true;
                continueBar.enabled = true;
                if (_elapsedTime >= 1.0f)
                {
                    _elapsedTime = 0f;
                    _curTime -= 1;
                    if (_curTime < 1)
                    {
                        _curTime = _startTime;
                        dog.LifeCount = 1;
                        continueText.enabled = false;
                        continueBar.enabled = false;
                        life.SetTrigger("AddLife");
                    }


                    // Pads single digits by hand: 5 is shown as 00:05 and 12 as 00:12.
                    if (_curTime > 9)
                        continueText.text = "  00:" + _curTime;
                    else
                        continueText.text = "  00:0" + _curTime;
                }
            }
        }
    }

    /// <summary>
    /// Ignores an index outside _dogItems.list and any dog not yet bought; otherwise it stores the
    /// choice and starts a fresh round.
    /// </summary>
    public void SelectDog()
    {
        int lastSelected = scrollSnap.LastSelectedChild;

        if (lastSelected < 0 || _dogItems.list.Count <= lastSelected)
            return;

        if (_dogItems.list[lastSelected].Buyed)
        {
            PlayerPrefs.SetInt("SelectedDog", lastSelected);
            PlayerPrefs.Save();
            StartGame(true);
        }
    }

    public static void SetPlusBtn(bool interactable)
    {
        _instance.plusBtn.interactable = interactable;
    }

    public static void SetMinusBtn(bool interactable)
    {
        _instance.minusBtn.interactable = interactable;
    }


    /// <summary>
    /// The purchase completes through the callback; nothing here changes state until OnDogBuyed
    /// runs.
    /// </summary>
    public void BuyDog()
    {
        int lastSelected = scrollSnap.LastSelectedChild;
        DogItem item = _dogItems.list[lastSelected];

        didPurchase.PurchaseDog(item, OnDogBuyed);
    }

    /// <summary>
    /// On failure nothing changes. On success the item is marked bought and saved, then the card at
    /// the current scroll index and the select or buy button are refreshed.
    /// </summary>
    private void OnDogBuyed(bool success, DogItem dog)
    {
        if (success)
        {
            dog.Buy();
            _dogItems.SaveItems();
            dogsGenerator.itemList[scrollSnap.LastSelectedChild].Setup(dog);
            selectOrBuy.UpdateButton(dog);
        }
    }

    /// <summary>
    /// Plus stays enabled while the spawner's boss difficulty is below the unlocked mode, and minus
    /// while it is above Easy.
    /// </summary>
    public void ShowHome()
    {
        if (PlayerPrefs.HasKey("UnlockedMode"))
        {
            _unlockedMode = (Difficulty)PlayerPrefs.GetInt("UnlockedMode");
            plusBtn.interactable = spawner.BossDifficulty < _unlockedMode;
            minusBtn.interactable = spawner.BossDifficulty > Difficulty.Easy;
        }
        SetOptions(OptionsBtn.Shop, OptionsBtn.Rate, OptionsBtn.Leaderboard, OptionsBtn.Settings);
        blocLimit.SetActive(true);
        dog.Display();
        startPanel.SetActive(true);
        shopPanel.SetActive(false);
        endPanel.SetActive(false);
        scorePanel.SetActive(false);
        dog.gameObject.SetActive(true);
    }

    /// <summary>
    /// Cards are built only from dogs not flagged unusable; the scroll returns to the stored
    /// selection, or to 0 when none is stored.
    /// </summary>
    public void ShowShop()
    {
        shopPanel.SetActive(true);
        dogsGenerator.GenerateAndSetup(_dogItems.list.FindAll((DogItem d) => { return !d.unusable; }));
        if (PlayerPrefs.HasKey("SelectedDog"))
        {
            int selectedDog = PlayerPrefs.GetInt("SelectedDog");
            scrollSnap.Select(selectedDog);
        }
        else
        {
            PlayerPrefs.SetInt("SelectedDog", 0);
            scrollSnap.Select(0);
        }
        startPanel.SetActive(false);
        dog.gameObject.SetActive(false);
        SetOptions();
    }

    /// <summary>
    /// Does nothing during a round.
    /// </summary>
    public void ShowNewDog()
    {
        if (!spawner.isPlaying)
        {
            newDogPanel.GetComponent<Animator>().SetTrigger("Show");
            shopPanel.SetActive(false);
            startPanel.SetActive(false);
            dog.gameObject.SetActive(false);
            SetOptions();
        }
    }

    public void ShowOptions() => SetOptions(OptionsBtn.Shop, OptionsBtn.Rate, OptionsBtn.Leaderboard, OptionsBtn.NoAds);

    public void MuteMusic()
    {
        _musicMuted = !_musicMuted;
        SoundManager.instance.Mute(_musicMuted);
        PlayerPrefs.SetString("MusicSetting", _musicMuted.ToString());
        PlayerPrefs.Save();
        muteMusic.enabled = _musicMuted;
    }

    /// <summary>
    /// For an enum, FirstOrDefault returns None, the zero member, when no match exists, so each
    /// button is shown only if it is listed and a call with no arguments hides them all. Once
    /// _noAds is set, the NoAds button is left as it is.
    /// </summary>
    private void SetOptions(params OptionsBtn[] options)
    {
        leaderboardOpt.SetActive(options.FirstOrDefault(o => o == OptionsBtn.Leaderboard) != OptionsBtn.None);
        shopOpt.SetActive(options.FirstOrDefault(o => o == OptionsBtn.Shop) != OptionsBtn.None);
        settingsOpt.SetActive(options.FirstOrDefault(o => o == OptionsBtn.Settings) != OptionsBtn.None);
        rateOpt.SetActive(options.FirstOrDefault(o => o == OptionsBtn.Rate) != OptionsBtn.None);
        if (!_noAds)
            noAdsOpt.SetActive(options.FirstOrDefault(o => o == OptionsBtn.NoAds) != OptionsBtn.None);
    }

    /// <summary>
    /// With reset true, the current monster is hidden and both the score and the continue baseline
    /// are zeroed. With reset false, as in a continue, the score is kept. The countdown restarts in
    /// both cases, and OnRestart listeners receive the flag.
    /// </summary>
    public void StartGame(bool reset)
    {
        blocLimit.SetActive(false);
        LoadDog();
        _currentBrokenBox = 0;
        scorePanel.SetActive(true);
        startPanel.SetActive(false);
        endPanel.SetActive(false);
        shopPanel.SetActive(false);
        SetOptions();
        _currentGames++;
        dog.gameObject.SetActive(true);

        _elapsedTime = 0f;
        _curTime = _startTime;
        continueBar.enabled = true;

        if (reset)
        {
            spawner.currentMonster.anim.SetTrigger("Hide");
            ResetScore();
            _continueScore = 0;
        }

        continueText.text = "  00:" + _startTime.ToString("00");
        SoundManager.instance.Play(SoundManager.MusicSound.InGame, SoundManager.AudioGroup.Music, true, false);

        if (OnRestart != null)
            OnRestart(reset);
    }

    /// <summary>
    /// The paid path acts only when diamonds cover continueCost; with too few diamonds nothing
    /// happens. The unpaid path plays a rewarded video.
    /// </summary>
    public void Continue(bool buyed)
    {
        if (buyed)
        {
            if (diamonds >= continueCost)
            {
                continuePanel.SetActive(false);
                StartGame(false);
                pauseMenu.Pause();
                pauseMenu.Play();
                diamonds -= continueCost;
                PlayerPrefs.SetInt("Diamond", _instance.diamonds);
                _instance._spp.Save();
                animText.Remove(continueCost);

            }
        }
        else
        {
            BKAdsManager.ShowRewardedVideo(REWARD_VIDEO_PLACEMENT, OnContinueVideoEnded);
        }
    }

    /// <summary>
    /// Resumes the round without charging, and leaves it paused through pauseMenu.Pause.
    /// </summary>
    private void OnContinueVideoEnded(BKAdsManager.Reward reward)
    {
        continuePanel.SetActive(false);
        StartGame(false);
        pauseMenu.Pause();
    }

    /// <summary>
    /// Falls back to the item flagged isDefault when the stored index is negative or out of range,
    /// or the dog is not bought; with a stored 4 and three items, the default is loaded.
    /// </summary>
    private void LoadDog()
    {
        int selectedDog = 0;
        if (PlayerPrefs.HasKey("SelectedDog"))
            selectedDog = PlayerPrefs.GetInt("SelectedDog");
        else
            PlayerPrefs.SetInt("SelectedDog", 0);
        PlayerPrefs.Save();

        if (selectedDog >= 0 && _dogItems.list.Count > selectedDog && _dogItems.list[selectedDog].Buyed)
            dog.LoadDog(_dogItems.list[selectedDog]);
        else
            dog.LoadDog(_dogItems.list.Find((DogItem d) => { return d.isDefault; }));
    }

    /// <summary>
    /// Persists the tap total, notifies OnStop listeners, then starts the snapshot chain that ends
    /// in ShowGameOver.
    /// </summary>
    public static void GameOver()
    {
        PlayerPrefs.SetInt("TotalTap", _instance._totalTap);
        PlayerPrefs.Save();
        if (OnStop != null)
            OnStop();
        _instance.WaitForEnd();
    }

    public static void EndGame()
    {

        _instance.outroPanel.SetActive(true);

    }

    /// <summary>
    /// Hides the outro, restarts the dog and spawner with false, and leaves play paused.
    /// </summary>
    public void OnEndOutro()
    {
        _instance.outroPanel.SetActive(false);
        dog.Restart(false);
        spawner.Restart(false);
        pauseMenu.Pause();

    }

    public static void ShakeCam()
    {
        _instance.camAnim.SetTrigger("Shake");
    }

    /// <summary>
    /// Renders 640 pixels high with the width scaled to the screen aspect, then crops a centred 360
    /// by 640 area. A 1080 by 1920 screen gives width 360 and x 0; a 1536 by 2048 screen gives
    /// width 480 and x 60.
    /// </summary>
    private void WaitForEnd()
    {
        int screenWidth = Mathf.RoundToInt(Screen.width / (float)Screen.height * 640);
        Rect rect = new Rect(Mathf.Round(screenWidth - 360) * 0.5f, 0, 360, 640);
        StartCoroutine(TextureCombiner.TakeSnapshot(CurrentCamera.Camera, screenWidth, 640, rect, OnScreenshot));

    }

    /// <summary>
    /// Stops spawner forces and waits one second. The counter increments after the branch, so
    /// without shown interstitials the fifth game over, at count 4, is the first to request one; a
    /// shown interstitial resets the count to 0 in OnLoadInterstitial.
    /// </summary>
    private IEnumerator WaitForEndDelayed()
    {
        spawner.ResetForces();
        yield return new WaitForSeconds(1);
        adViewed = false;

        if (restartCount > 3 && !_noAds)
        {
            BKAdsInterstitialSample.instance.LoadInterstitial(OnLoadInterstitial);

        }
        else
        {
            ShowGameOver();
        }

        restartCount++;
    }

    /// <summary>
    /// Screenshot_Iterator counts saved files. A new shot is saved with a half-size watermark under
    /// the current index, and the counter advances. An already-saved shot decrements the value read
    /// so the path points back at the last file: counter 3 saves as 3 and stores 4, and a repeat
    /// share reads 4 and uses 3.
    /// </summary>
    public void OnSharingClick()
    {
        int iterator = 0;
        if (PlayerPrefs.HasKey("Screenshot_Iterator"))
            iterator = PlayerPrefs.GetInt("Screenshot_Iterator");
        if (_savedScreenshot != _lastScreenshot)
        {
            PlayerPrefs.SetInt("Screenshot_Iterator", iterator + 1);
            PlayerPrefs.Save();
            int xWatermark = 0;
            int yWatermark = 0;
            Texture2D watermarked = TextureCombiner.AddWatermark(_lastScreenshot, Resize(waterMark, waterMark.width / 2, waterMark.height / 2), xWatermark, yWatermark);
            TextureCombiner.SaveScreenShoot(watermarked, iterator.ToString(), string.Empty);
            _savedScreenshot = _lastScreenshot;
        }
        else
            iterator--;

        string path = Path.Combine(Application.persistentDataPath, "DiD_ScreenShot" + iterator.ToString() + ".png");
        Debug.Log("custom path " + path);
        shareTool.OnSharingClick("Try to beat my score! #dogindanger https://lc.cx/Pyhh", "I made " + score + " ! You'll never beat it ! https://lc.cx/Pyhh", path);
    }

    /// <summary>
    /// Same centred crop as WaitForEnd at double size: 720 by 1280.
    /// </summary>
    public void OnShareLoot()
    {
        int screenWidth = Mathf.RoundToInt(Screen.width / (float)Screen.height * 1280);
        Rect rect = new Rect(Mathf.Round(screenWidth - 720) * 0.5f, 0, 720, 1280);
        StartCoroutine(TextureCombiner.TakeSnapshot(CurrentCamera.Camera, screenWidth, 1280, rect, OnScreenCallback));
    }

    /// <summary>
    /// Shows the shot, then applies the same save and index logic as OnSharingClick with a
    /// different share message.
    /// </summary>
    public void OnScreenCallback(Texture2D screenShot)
    {
        snapshotImg.sprite = Sprite.Create(screenShot, new Rect(0, 0, screenShot.width, screenShot.height), new Vector2(0.5f, 0.5f));
        _lastScreenshot = screenShot;

        int iterator = 0;
        if (PlayerPrefs.HasKey("Screenshot_Iterator"))
            iterator = PlayerPrefs.GetInt("Screenshot_Iterator");
        if (_savedScreenshot != _lastScreenshot)
        {
            PlayerPrefs.SetInt("Screenshot_Iterator", iterator + 1);
            PlayerPrefs.Save();
            int xWatermark = 0;
            int yWatermark = 0;
            Texture2D watermarked = TextureCombiner.AddWatermark(_lastScreenshot, Resize(waterMark, waterMark.width / 2, waterMark.height / 2), xWatermark, yWatermark);
            TextureCombiner.SaveScreenShoot(watermarked, iterator.ToString(), string.Empty);
            _savedScreenshot = _lastScreenshot;
        }
        else
            iterator--;

        string path = Path.Combine(Application.persistentDataPath, "DiD_ScreenShot" + iterator.ToString() + ".png");

        shareTool.OnSharingClick("Look at that #dogindanger https://lc.cx/Pyhh", "https://lc.cx/Pyhh", path);
    }

    /// <summary>
    /// Blits into a temporary RenderTexture of the target size and reads it back into a new
    /// texture, then clears the active target and releases the temporary. The source's filterMode
    /// is changed as a side effect.
    /// </summary>
    public Texture2D Resize(Texture2D source, int newWidth, int newHeight)
    {
        source.filterMode = FilterMode.Bilinear;
        RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight);
        rt.filterMode = FilterMode.Point;
        RenderTexture.active = rt;
        Graphics.Blit(source, rt);
        Texture2D nTex = new Texture2D(newWidth, newHeight);
        nTex.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        nTex.Apply();
        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(rt);
        return nTex;
    }

    /// <summary>
    /// Keeps the shot as the candidate for sharing and continues the delayed end sequence.
    /// </summary>
    private void OnScreenshot(Texture2D screenShot)
    {
        _lastScreenshot = screenShot;
        snapshotImg.sprite = Sprite.Create(screenShot, new Rect(0, 0, screenShot.width, screenShot.height), new Vector2(0.5f, 0.5f));
        StartCoroutine(WaitForEndDelayed());
    }

    /// <summary>
    /// Pop-ups are chosen before UpdateBestScore, which sets _newBest for the icon and the
    /// leaderboard report; the share panel appears only for a nonzero score.
    /// </summary>
    public void ShowGameOver()
    {
        DisplayPopUps();
        endPanel.SetActive(true);
        scorePanel.SetActive(false);
        UpdateBestScore();
        partyScoreTxt.text = score + " m";
        gameOverBestScoreText.text = bestScore + " m";
        bestIconGO.SetActive(_newBest);
        if (_newBest)
            BKLeaderboard.ReportScore(bestScore);
        ShowOptions();

        sharePanel.SetActive(score > 0);
    }

    /// <summary>
    /// Shows at most one of the continue, chest or rate panels, in that priority. With
    /// minScoreToContinue at 50, a score of 60 from a baseline of 0 offers a continue and sets the
    /// baseline to 60; the next offer then needs 110.
    /// </summary>
    public void DisplayPopUps()
    {
        if (score - _continueScore >= minScoreToContinue)
        {
            _continueScore = score;
            continuePanel.SetActive(true);
        }
        else if (_chestCount > 0)
        {
            chestPanel.SetActive(true);
            chestPanel.GetComponent<TapChest>().Init(_chestCount);
            _chestCount = 0;
        }
        else if (score >= 210 && !PlayerPrefs.HasKey("RateUs") && !rateLater)
        {
            rateUsPanel.SetActive(true);
        }

        // The new-dog button appears only when diamonds cover boxCost; the ads button, when ads
        // are available, appears on odd restart counts.
        newDogBtn.gameObject.SetActive(diamonds >= boxCost);
        if (BKAdsManager.IsAvailable())
            viewAdsBtn.gameObject.SetActive(restartCount % 2 != 0);
    }

    /// <summary>
    /// Held in memory only, so the rate prompt can return after the app restarts.
    /// </summary>
    private bool rateLater = false;
    public void RateLater()
    {
        rateLater = true;
    }

    /// <summary>
    /// Once the RateUs key exists, DisplayPopUps never offers the rate panel again.
    /// </summary>
    public void SetRateUs()
    {
        shareTool.RateUs();
        PlayerPrefs.SetInt("RateUs", 1);
    }

    /// <summary>
    /// The close handler removes itself, so each shown interstitial triggers ShowGameOver once; a
    /// failed load shows it directly.
    /// </summary>
    private void OnLoadInterstitial(bool loaded)
    {
        if (loaded)
        {
            BKAdsInterstitialSample.instance.ShowInterstitial();
            BKAdsManager.InterstitialClosed += BKAdsManager_InterstitialClosed;
            restartCount = 0;
        }
        else
        {
            ShowGameOver();
        }
    }

    private void BKAdsManager_InterstitialClosed()
    {
        ShowGameOver();
        BKAdsManager.InterstitialClosed -= BKAdsManager_InterstitialClosed;
    }

    public void ShowRewardedVideo()
    {
        BKAdsManager.ShowRewardedVideo(REWARD_VIDEO_PLACEMENT, OnRewardVideoEnded);
    }

    /// <summary>
    /// Grants reward.count diamonds and shows the gift panel.
    /// </summary>
    private void OnRewardVideoEnded(BKAdsManager.Reward reward)
    {
        adViewed = true;
        ShowGift(reward.count);
    }

    private void ShowGift(int count)
    {
        AddDiamond(count);
        giftDisplayer.Init(count);
        giftDisplayer.Show();
    }

    /// <summary>
    /// Updates the label and the animated counter, persists and seals the value, then invokes
    /// OnAddGold if one is set.
    /// </summary>
    public static void AddDiamond(int count = 1)
    {
        _instance.diamonds += count;
        _instance.animText.Add(count);
        _instance.points.text = _instance.diamonds.ToString();
        PlayerPrefs.SetInt("Diamond", _instance.diamonds);
        _instance._spp.Save();

        if (_instance.onAddGold != null)
            OnAddGold();
        else
            Debug.Log("On add gold null");
    }

    /// <summary>
    /// Adds 1 per call; the label shows the score in metres.
    /// </summary>
    public static void AddScore()
    {
        _instance.score++;
        _instance.scoreText.text = _instance.score + " m";
    }

    public static void AddChest()
    {
        _instance._chestCount++;
    }

    public static int GetScore()
    {
        return _instance.score;
    }

    /// <summary>
    /// Acts only on a strictly higher score. It persists and seals the score, then subscribes
    /// RestoreCallback and requests a restore, so the cloud save happens after the restore
    /// completes.
    /// </summary>
    private void UpdateBestScore()
    {
        if (score > bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetInt("BestScore", bestScore);
            _spp.Save();
            bestScoreText.text = "BEST " + bestScore + " m";
            _newBest = true;
            SaveManager.OnRestored += RestoreCallback;
            GPlayManager.RestoreOrCreate();
        }
    }

    /// <summary>
    /// Unsubscribes first, so one score update leads to one cloud save.
    /// </summary>
    private void RestoreCallback()
    {
        SaveManager.OnRestored -= RestoreCallback;
        GPlayManager.OpenAndSaveToCloud();
    }

    /// <summary>
    /// Overwrites the in-memory best score and the home label, then seals the protected keys.
    /// </summary>
    public static void SetBestScore(int score)
    {
        _instance.bestScore = score;
        _instance._spp.Save();
        _instance.bestScoreText.text = "BEST " + _instance.bestScore + " m";
    }

    /// <summary>
    /// Clearing _newBest means the best icon shows only when this round sets a record.
    /// </summary>
    private void ResetScore()
    {
        score = 0;
        _instance.scoreText.text = "SCORE " + 0;
        _newBest = false;
    }

    private bool adViewed = false;

    /// <summary>
    /// After this, SetOptions leaves the NoAds button alone and WaitForEndDelayed skips
    /// interstitials.
    /// </summary>
    internal void DisableAds()
    {
        _noAds = true;
        BKAdsManager.HideLoadingBanner();
    }

    /// <summary>
    /// Deducts boxCost with no balance check here; newDogBtn is shown only when diamonds cover
    /// boxCost.
    /// </summary>
    internal static void BuyBox()
    {
        _instance.diamonds -= _instance.boxCost;
        _instance.animText.Remove(_instance.boxCost);
        PlayerPrefs.SetInt("Diamond", _instance.diamonds);
        _instance._spp.Save();
    }

    public static Spawner GetSpawner()
    {
        return _instance.spawner;
    }

    /// <summary>
    /// Pauses when focus is lost during a round.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        if (!focus && spawner.isPlaying)
            pauseMenu.Pause();
    }
}
