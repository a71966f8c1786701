/*
 * Runs the lobby screen. It loads saved data into GlobalVariable, counts login days, and manages
 * the daily video-ad gifts. It also handles player setup, PvP matchmaking and the shop page
 * buttons. Matching charges whistles, looks up an opponent over the network or falls back to a
 * local name, counts down with Play, and then loads scene 1 through Loading. Event handlers are
 * attached in OnEnable and detached in OnDisable, so they only run while the menu is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using LitJson;
using UnityEngine.Networking;


public class MenuManager : MonoBehaviour
{

    public GameObject title;
    public GameObject selectPlayer;
    public GameObject matchPlayer;
    public GameObject battleStart;
    public GameObject loading;
    public GameObject freeGiftPanel;


    public Text whistleCount;
    public Text freeGiftTime;
    public InputField playerName;

    /// <summary>
    /// Indexed by GlobalVariable.currentPlayer.playerIcon. ChooseIcon gets that index from child
    /// names such as "Icon1".
    /// </summary>
    public Transform[] playerIcons;
    public RectTransform iconChoose;

    public UUICenterOnChild ballList;
    public Transform leftButton;
    public Transform rightButton;
    public Button matchPlay;
    public Button changeInfo;
    public Button freeGift;

    /// <summary>
    /// videoGets and freeGiftDoneBtns are used as parallel arrays. RefreshGiftStatus indexes
    /// freeGiftDoneBtns up to videoGets.Length, so it needs at least that many entries.
    /// </summary>
    public Button[] videoGets;
    public GameObject[] freeGiftDoneBtns;

    private Text matchPlayerName;
    private Image matchPlayerIcon;
    /// <summary>
    /// Current shop page. MoveShop keeps it at 0 or 1.
    /// </summary>
    private int index;
    /// <summary>
    /// Icon slot shown during matching. MatchIcon cycles it through 0 to 5.
    /// </summary>
    private int matchIconIndex;

    private int matchTime;
    /// <summary>
    /// Countdown value for Play, set to 3 when a match starts.
    /// </summary>
    private int battleSecond;

    /// <summary>
    /// True from StartMatch until MatchClose. MatchClose only cancels the timers and coroutines
    /// while it is set.
    /// </summary>
    private bool isMatch;
    // Use this for initialization
    void Start()
    {
        SoundManage.Instance.PlayLobbyBGM();
        FunctionInterface.HideBanner();
        InitData();

        // Delays the title panel by half a second after the data is loaded.
        Invoke("ShowTitle", 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape on Android or the Menu key asks the activity to exit. ExitGame itself does
        // nothing off Android.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
        {
            FunctionInterface.ExitGame();
        }

    }

    void OnEnable()
    {
        // Each AttachEvent here is paired with a DetachEvent in OnDisable, so the handlers never
        // outlive the menu.
        EventsManage.GetInstance().AttachEvent(EventsKey.RefreshPlayerInfo, RefreshPlayerInfo);
        EventsManage.GetInstance().AttachEvent(EventsKey.FreeCoinsReset, FreeGiftReset);
        EventsManage.GetInstance().AttachEvent(EventsKey.GiftVideoCompleted, RefreshGiftReward);

    }

    void OnDisable()
    {
        EventsManage.GetInstance().DetachEvent(EventsKey.RefreshPlayerInfo, RefreshPlayerInfo);
        EventsManage.GetInstance().DetachEvent(EventsKey.FreeCoinsReset, FreeGiftReset);
        EventsManage.GetInstance().DetachEvent(EventsKey.GiftVideoCompleted, RefreshGiftReward);

    }


    void RefreshPlayerInfo(object data)
    {
        whistleCount.text = GlobalVariable.currentPlayer.playerWhistle.ToString();
    }

    /// <summary>
    /// Runs on each FreeCoinsReset event. While the cooldown is positive, the button is disabled,
    /// its pulse tween is stopped, and the time is shown as hours, minutes and seconds; for example
    /// 125 shows 00:02:05. At zero or below, the button pulses endlessly and becomes clickable.
    /// </summary>
    void FreeGiftReset(object data)
    {
        if (GlobalVariable.freeGiftTime > 0)
        {
            if (freeGift.interactable)
            {
                freeGift.interactable = false;
                freeGift.transform.DOKill();
            }

            freeGiftTime.text = new TimeSpan(0, 0, GlobalVariable.freeGiftTime).ToString();
        }
        else
        {
            freeGift.transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            freeGiftTime.text = "Free Gift";
            freeGift.interactable = true;
        }
    }

    /// <summary>
    /// Grants the reward for a completed gift video. The first gift gives 10 whistles, the second
    /// 20 and the third 30, since the reward is 10 times the updated index. It sets a 180-second
    /// cooldown, saves, and hides the gift button after the third gift.
    /// </summary>
    void RefreshGiftReward(object data)
    {
        CloseFreeGift();

        GlobalVariable.todayGiftIndex += 1;
        GlobalVariable.freeGiftTime = 180;

        GlobalVariable.currentPlayer.playerWhistle += 10 * GlobalVariable.todayGiftIndex;

        GameData.SetInt("GiftIndex", GlobalVariable.todayGiftIndex);
        GameData.Set<Player>("Player", GlobalVariable.currentPlayer);
        GameData.Save();

        EventsManage.GetInstance().TriigerEvent(EventsKey.GameMessgae, "Gift get success.");
        whistleCount.text = GlobalVariable.currentPlayer.playerWhistle.ToString();

        if (GlobalVariable.todayGiftIndex >= 3)
        {
            freeGift.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// GameData.Load must run before any GameData.Get below, or those reads would return their
    /// default values.
    /// </summary>
    void InitData()
    {
        GameData.Load();
        Application.targetFrameRate = 60;
        GlobalVariable.isBattle = false;
        // When there is no saved player, this starts with an empty name, which makes PvP open the
        // player setup first.
        GlobalVariable.currentPlayer = GameData.Get<Player>("Player", new Player(string.Empty, 0, 0, 0, 0));
        GlobalVariable.musicStatus = GameData.GetBool("Music", true);
        GlobalVariable.soundStatus = GameData.GetBool("Sound", true);
        GlobalVariable.vibrateStatus = GameData.GetBool("Vibrate", true);
        GlobalVariable.todayGiftIndex = GameData.GetInt("GiftIndex", 0);

        // Ensures the first ball is always stored with status 1, even on a fresh install.
        BallModel ball_0 = GameData.Get<BallModel>("BALL_0", new BallModel(0));
        if (ball_0.status != 1) 
        {
            GameData.Set<BallModel>("BALL_0", new BallModel(1));
            GameData.Save();
        }

        int days = GameData.GetInt("LoginDays", 0);
        int oldDay = GameData.GetInt("ToDay", 0);
        // A new day is detected when the day of the year differs from the stored one. For example,
        // stored 40 and today 41 adds one login day and resets the gift index to 0.
        if (System.DateTime.Now.DayOfYear != oldDay)
        {
            days += 1;

            // Uses equality, so each tracking call fires only on the day the count reaches that
            // exact value.
            if (days == 2)
            {
                FunctionInterface.TrackTomorrowTurnOn();
            }
            if (days == 5)
            {
                FunctionInterface.TrackFiveDaysTurnOn();
            }

            GameData.SetInt("LoginDays", days);
            oldDay = System.DateTime.Now.DayOfYear;
            GlobalVariable.todayGiftIndex = 0;
            GameData.SetInt("GiftIndex", GlobalVariable.todayGiftIndex);
            GameData.SetInt("ToDay", oldDay);
            GameData.Save();
        }

        whistleCount.text = GlobalVariable.currentPlayer.playerWhistle.ToString();
        // The gift button is usable only when no cooldown is left.
        freeGift.interactable = GlobalVariable.freeGiftTime <= 0 ? true : false;
        if (GlobalVariable.freeGiftTime <= 0)
        {
            freeGiftTime.text = "Free Gift";
        }
      
        if (GlobalVariable.todayGiftIndex >= 3)
        {
            freeGift.transform.parent.gameObject.SetActive(false);
        }
    }

    public void ShowShop()
    {
        SoundManage.Instance.BtnClick();
        RefreshButton();
    }

    void ShowTitle()
    {
        title.SetActive(true);
    }

    public void SinglePlay()
    {
        SoundManage.Instance.BtnClick();
        // The scene must be set before SetActive(true), because Loading.OnEnable starts the load
        // immediately.
        loading.GetComponent<Loading>().scene = 1;
        loading.SetActive(true);
        GlobalVariable.isBattle = false;
    }

    public void PvP()
    {
        SoundManage.Instance.BtnClick();
        // A player without a name goes to setup first. SelectPlayerCompleted later saves the name
        // and opens matching.
        if (GlobalVariable.currentPlayer.playerName.Length > 0)
        {
            ShowMatchPlayer();
        }
        else
        {
            ShowSelectPlayer();
        }

    }

    public void ChangePlayerInfo()
    {
        matchPlayer.GetComponent<DOTweenAnimation>().DOPlayBackwards();
        ShowSelectPlayer();
    }

    public void StartMatch()
    {
        // The network is checked before whistles are spent, so a failed check costs nothing.
        if (Util.GetNewWorkStatus())
        {
            if (GlobalVariable.currentPlayer.playerWhistle >= 5)
            {
                // A match costs 5 whistles. For example, 7 drops to 2, and the new total is saved
                // before the search starts.
                GlobalVariable.currentPlayer.playerWhistle -= 5;
                RefreshPlayerInfo(null);
                GameData.Set<Player>("Player", GlobalVariable.currentPlayer);
                GameData.Save();
                isMatch = true;
                battleSecond = 3;
                matchPlay.interactable = false;
                changeInfo.interactable = false;
                SoundManage.Instance.PlayMatchBGM();
                // Starts cycling the opponent icon after 0.5 s, every 0.1 s, until SearchPlayer
                // cancels it.
                InvokeRepeating("MatchIcon", 0.5f, 0.1f);
                StartCoroutine(SearchPlayer());
            }
            else
            {
                SoundManage.Instance.NoMoney();
                EventsManage.GetInstance().TriigerEvent(EventsKey.GameMessgae, "Lack of whistle.");
            }
        }
        else
        {
            SoundManage.Instance.NoMoney();
            EventsManage.GetInstance().TriigerEvent(EventsKey.GameMessgae, "No Network!");
        }

    }

    /// <summary>
    /// Stops the icon cycle, the countdown and every coroutine on this object, then goes back to
    /// lobby music. The 5 whistles spent are not given back.
    /// </summary>
    public void MatchClose()
    {

        if (isMatch)
        {
            CancelInvoke("MatchIcon");
            CancelInvoke("Play");
            isMatch = false;
            SoundManage.Instance.PlayLobbyBGM();
            StopCoroutine(SearchPlayer());
            StopAllCoroutines();
        }
        SoundManage.Instance.BtnBack();

    }

    /// <summary>
    /// Uses six sprites, so playerIconImages needs at least six entries. After sprite k is shown,
    /// matchIconIndex is k+1, or 0 after 5. SearchPlayer therefore uses matchIconIndex-1, or 0 when
    /// it is 0.
    /// </summary>
    void MatchIcon()
    {
        matchPlayerIcon.sprite = playerIconImages[matchIconIndex];
        matchIconIndex += 1;
        if (matchIconIndex >= 6) matchIconIndex = 0;

    }

    void ShowMatchPlayer()
    {
        matchPlay.interactable = true;
        changeInfo.interactable = true;
        matchPlayer.SetActive(true);
        matchPlayer.GetComponent<DOTweenAnimation>().DOPlayForward();
        // The children "Playe1" and "Playe2" are looked up by name, so renaming them in the scene
        // breaks this method.
        matchPlayer.transform.Find("Playe1").GetComponent<Image>().sprite = playerIconImages[GlobalVariable.currentPlayer.playerIcon];
        matchPlayer.transform.Find("Playe1").Find("Text").GetComponent<Text>().text = GlobalVariable.currentPlayer.playerName;

        // Caches the opponent label and image used by MatchIcon and SearchPlayer, so this must run
        // before StartMatch.
        matchPlayerName = matchPlayer.transform.Find("Playe2").Find("Text").GetComponent<Text>();
        matchPlayerIcon = matchPlayer.transform.Find("Playe2").GetComponent<Image>();

        matchPlayerName.text = string.Empty;
        matchPlayerIcon.sprite = defaultIcon;
    }

    void ShowSelectPlayer()
    {
        selectPlayer.SetActive(true);
        selectPlayer.GetComponent<DOTweenAnimation>().DOPlayForward();
        // Moves the selection marker under the current icon and places it at the same offset that
        // ChooseIcon uses.
        iconChoose.SetParent(playerIcons[GlobalVariable.currentPlayer.playerIcon]);
        iconChoose.anchoredPosition = new Vector2(8, -40);
        playerName.text = GlobalVariable.currentPlayer.playerName;
    }

    public void ChooseIcon(Transform parent)
    {
        // Takes the number from the parent's name and makes it zero-based; for example "Icon3"
        // gives 2. A name without a number makes int.Parse throw.
        int i = int.Parse(parent.name.Replace("Icon", string.Empty)) - 1;
        if (i != GlobalVariable.currentPlayer.playerIcon)
        {
            SoundManage.Instance.BtnShortClick();
            GlobalVariable.currentPlayer.playerIcon = i;
            iconChoose.SetParent(parent);
            iconChoose.anchoredPosition = new Vector2(8, -40);
        }
    }

    public void NameEditComplted()
    {

        // Changes only the player held in memory. The name is saved in SelectPlayerCompleted.
        GlobalVariable.currentPlayer.playerName = playerName.text;

    }

    public void SelectPlayerCompleted()
    {
        if (playerName.text.Length > 0)
        {
            GlobalVariable.currentPlayer.playerName = playerName.text;
            GameData.Set<Player>("Player", GlobalVariable.currentPlayer);
            GameData.Save();
            selectPlayer.GetComponent<DOTweenAnimation>().DOPlayBackwards();
            ShowMatchPlayer();
        }
        else
        {
            EventsManage.GetInstance().TriigerEvent(EventsKey.GameMessgae, "The name can't be empty!");
        }
    }

    public Sprite defaultIcon;
    public Sprite[] playerIconImages;

    /// <summary>
    /// Waits 2, 3 or 4 seconds, since the integer Random.Range excludes its upper bound, then asks
    /// the match server for one random user with a 15-second timeout. On a request error it picks a
    /// local name, starts the countdown and ends. On status 200 it reads
    /// data.resultObject[0].username. Any other status falls back to a local name.
    /// </summary>
    IEnumerator SearchPlayer()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(2, 5));

        string url = GlobalVariable.matchServerUrl + "/v1/facebookUsers/selectRandom?userCount=1";

        UnityWebRequest request = UnityWebRequest.Get(url);
        request.timeout = 15;
        yield return request.Send();
        if (request.isError)
        {

            CancelInvoke("MatchIcon");
            // The opponent's wins scale with the player's. With 3 wins the range is 0 to 9, with
            // 100 wins it is 0 to 199, and above 1000 it runs from 500 up to just under the
            // player's wins.
            GlobalVariable.battlePlayer = new Player(GlobalVariable.localName[UnityEngine.Random.Range(0, GlobalVariable.localName.Length)],
                matchIconIndex == 0 ? 0 : matchIconIndex - 1,
                UnityEngine.Random.Range(5, 1000),
                UnityEngine.Random.Range(0, 12),
                GlobalVariable.currentPlayer.playerWins > 1000 ? UnityEngine.Random.Range(500, GlobalVariable.currentPlayer.playerWins) : UnityEngine.Random.Range(0, (GlobalVariable.currentPlayer.playerWins < 5 ? 10 : GlobalVariable.currentPlayer.playerWins * 2)));
            matchPlayerName.text = GlobalVariable.battlePlayer.playerName;
            yield return new WaitForSeconds(2);
            battleStart.SetActive(true);
            InvokeRepeating("Play", 0, 1f);
            yield break;
        }
        if (request.responseCode == 200)
        {
            CancelInvoke("MatchIcon");
            string content = request.downloadHandler.text;

            JsonData data = JsonMapper.ToObject(content);
            string uName = (string)data["data"]["resultObject"][0]["username"];
            GlobalVariable.battlePlayer = new Player(uName,
                matchIconIndex == 0 ? 0 : matchIconIndex - 1,
                UnityEngine.Random.Range(5, 1000),
                UnityEngine.Random.Range(0, 12),
                GlobalVariable.currentPlayer.playerWins > 1000 ? UnityEngine.Random.Range(500, GlobalVariable.currentPlayer.playerWins) : UnityEngine.Random.Range(0, (GlobalVariable.currentPlayer.playerWins < 5 ? 10 : GlobalVariable.currentPlayer.playerWins*2)));
        }
        else
        {
            CancelInvoke("MatchIcon");
            GlobalVariable.battlePlayer = new Player(GlobalVariable.localName[UnityEngine.Random.Range(0, GlobalVariable.localName.Length)],
                matchIconIndex == 0 ? 0 : matchIconIndex - 1,
                UnityEngine.Random.Range(5, 1000),
                UnityEngine.Random.Range(0, 12),
                GlobalVariable.currentPlayer.playerWins > 1000 ? UnityEngine.Random.Range(500, GlobalVariable.currentPlayer.playerWins) : UnityEngine.Random.Range(0, (GlobalVariable.currentPlayer.playerWins < 5 ? 10 : GlobalVariable.currentPlayer.playerWins * 2)));
        }
        matchPlayerName.text = GlobalVariable.battlePlayer.playerName;
        yield return new WaitForSeconds(2);
        battleStart.SetActive(true);
        // Play runs at once and then every second, showing the countdown.
        InvokeRepeating("Play", 0, 1f);


    }

    /// <summary>
    /// With battleSecond at 3, four ticks show 3, 2, 1 and 0. On the 0 tick the battle flag is set
    /// and scene 1 loads, and the value then drops to -1 after the timer has been cancelled.
    /// </summary>
    void Play()
    {
        SoundManage.Instance.CountDown();
        battleStart.transform.Find("Text").GetComponent<Text>().text = "The game starts in " + battleSecond + " seconds";

        if (battleSecond <= 0)
        {
            CancelInvoke("Play");
            print("Start");
            SoundManage.Instance.BattleStart();
            loading.GetComponent<Loading>().scene = 1;
            loading.SetActive(true);
            GlobalVariable.isBattle = true;
        }
        battleSecond -= 1;
    }


    /// <summary>
    /// Keeps index in step with the page the swipe list has centred on, and only redraws the arrows
    /// when the page changes.
    /// </summary>
    public void TouchMove()
    {
        if (index != ballList.GetCurrentPageIndex())
        {
            index = ballList.GetCurrentPageIndex();
            RefreshButton();
        }

    }

    /// <summary>
    /// Limits index to 0 and 1, so there are two shop pages. Each arrow does nothing once its end
    /// is reached.
    /// </summary>
    public void MoveShop(bool isLeft)
    {
        SoundManage.Instance.BtnShortClick();
        if (isLeft)
        {
            if (index > 0)
            {
                index -= 1;
                if (index <= 0)
                {
                    leftButton.localScale = Vector3.zero;
                }
                RefreshButton();
            }
        }
        else
        {
            if (index < 1)
            {
                index += 1;
                if (index >= 1)
                {
                    rightButton.localScale = Vector3.zero;
                }
                RefreshButton();
            }
        }

    }


    /// <summary>
    /// Only one arrow shows at a time: right on page 0, left on page 1.
    /// </summary>
    void RefreshButton()
    {
        if (index <= 0)
        {
            leftButton.localScale = Vector3.zero;
            rightButton.localScale = Vector3.one;
        }
        else
        {
            leftButton.localScale = Vector3.one;
            rightButton.localScale = Vector3.zero;
        }
    }

    public void ShowGift()
    {
        RefreshGiftStatus();
    }

    /// <summary>
    /// For example, with todayGiftIndex 1, slot 0 is hidden and marked done, slot 1 can be pressed,
    /// and slot 2 is disabled.
    /// </summary>
    void RefreshGiftStatus()
    {
        for (int i = 0; i < videoGets.Length; i++)
        {
            freeGiftDoneBtns[i].SetActive(false);
            if (i < GlobalVariable.todayGiftIndex)
            {
                videoGets[i].gameObject.SetActive(false);
                freeGiftDoneBtns[i].SetActive(true);
            }
            else if (GlobalVariable.todayGiftIndex == i)
            {
                videoGets[i].interactable = true;
            }
            else
            {
                videoGets[i].interactable = false;
            }
        
        }
    }

    public void CloseFreeGift()
    {
        freeGiftPanel.GetComponent<DOTweenAnimation>().DOPlayBackwards();
    }

    public void WatchVideo()
    {
        // Disables the current slot so the video cannot be requested twice. The reward arrives
        // later through VideoCompleted, GiftVideoCompleted and RefreshGiftReward.
        videoGets[GlobalVariable.todayGiftIndex].interactable = false;
        FunctionInterface.ShowVideoAD("Gift");
    }

    public void ShowRankScore()
    {
        SoundManage.Instance.BtnClick();

        FunctionInterface.ShowRank();
    }

    public void ShowRankVs()
    {
        SoundManage.Instance.BtnClick();

        FunctionInterface.ShowRankByVs();
    }
}
