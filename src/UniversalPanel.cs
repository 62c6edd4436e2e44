/*
 * Drives one reusable popup that shows either a continue countdown, a game-over summary or a
 * settings page, with a shared yes/no button pair whose sprites change per page. ShowPanel records
 * the chosen page in _curType, and ok and cancel switch on that string, so ShowPanel must run
 * before either button is handled. The UI stack calls onEnter, onPause, onResume and onExit to
 * toggle the root CanvasGroup. Tweens use SetUpdate(true), so they run on unscaled time and still
 * play while the game is paused. Purchase, restore and leaderboard calls report back through the
 * private callbacks at the bottom.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SA.Common.Models;
using SA.Common.Animation;
using SA.Common.Pattern;

public class UniversalPanel : BasePanel
{
    /// <summary>
    /// Root CanvasGroup of the popup, fetched in both Awake and Start; every fade-out before
    /// closing goes through it.
    /// </summary>
    private CanvasGroup canvasG;
    /// <summary>
    /// Name of the page last passed to ShowPanel ("ContinuePanel", "OverPanel" or "SetupPanel");
    /// ok, cancel, OnClosePanel and the ChaneSize timings branch on it.
    /// </summary>
    private string _curType;
    /// <summary>
    /// Handle returned by DoBeforeTime for the continue countdown, kept so ok and cancel can stop
    /// that countdown.
    /// </summary>
    private string _tag;

    /// <summary>
    /// Music and sound flags captured when the settings page opens; cancel writes them back so
    /// toggles made on the page are undone.
    /// </summary>
    private bool _musicOnOpen, _soundOnOpen;

    /// <summary>
    /// CanvasGroup of the yes/no buttons, faded in separately after the background.
    /// </summary>
    public CanvasGroup buttonG;
    /// <summary>
    /// Background whose anchors ChaneSize animates to size the popup.
    /// </summary>
    public RectTransform bgRT;
    public RectTransform buttonRT;
    public Button YButton;
    public Button NButton;

    public GameObject ContinuePanel;
    public GameObject OverPanel;
    public GameObject SetupPanel;

    private void Awake()
    {
        if (canvasG == null) { canvasG = this.GetComponent<CanvasGroup>(); }
    }
    private void Start()
    {
        if (canvasG == null) { canvasG = this.GetComponent<CanvasGroup>(); }
    }
    /// <summary>
    /// 显示上一个面板
    /// </summary>
    public void OnClosePanel()
    {
        switch (_curType)
        {
            case "ContinuePanel":
                if(Singleton_Normal<AudioController>.Instance.isSoundPlaying("countdown")) {
                    Singleton_Normal<AudioController>.Instance.SoundStop("countdown", 0);
                }
                break;
        }
        UIManager.Instance.popPanel();

    }
    /// <summary>
    /// 显示下一个面板
    /// </summary>
    public void OnPushPanel(string type)
    {
        UIPanelType t = (UIPanelType)System.Enum.Parse(typeof(UIPanelType), type);
        UIManager.Instance.pushPanel(t);
    }
    /// <summary>
    /// Leaves alpha unchanged so the panel stays visible under the panel pushed on top, but it no
    /// longer takes clicks.
    /// </summary>
    public override void onPause()
    {
        if (canvasG == null) { return; }
        // 关闭canvasG的射线检测以及不可交互
        canvasG.blocksRaycasts = false;
        canvasG.interactable = false;
    }

    /// <summary>
    /// Unlike onPause, also sets alpha to 0, hiding the panel completely.
    /// </summary>
    public override void onExit()
    {
        if (canvasG == null) return;
        canvasG.blocksRaycasts = false;
        canvasG.interactable = false;
        canvasG.alpha = 0;
    }

    public override void onResume()
    {
        if (canvasG == null) { return; }
        // 打开canvasG的射线检测以及可交互
        canvasG.blocksRaycasts = true;
        canvasG.interactable = true;
        canvasG.alpha = 1;

    }

    public override void onEnter()
    {
        if (canvasG == null) { return; }
        // 打开canvasG的射线检测以及可交互
        canvasG.blocksRaycasts = true;
        canvasG.interactable = true;
        canvasG.alpha = 1;
    }

    /// <summary>
    /// Hides all three pages, then sets the shared buttons, popup size and contents for the
    /// requested one; an unknown type leaves every page hidden but still stores it in _curType.
    /// </summary>
    public void ShowPanel(string type, bool isfade = true)
    {
        _curType = type;
        OverPanel.SetActive(false);
        ContinuePanel.SetActive(false);
        SetupPanel.SetActive(false);

        switch (type)
        {
            case "ContinuePanel":
                // The yes sprite depends on whether ads are shown, since with ads on, continuing
                // goes through a reward ad in ok.
                YButton.image.sprite = GameDataManager.gameParam.isShowAds
                    ? Resources.Load<Sprite>("Images/Game/UI/yes")
                    : Resources.Load<Sprite>("Images/Game/UI/yes_vip");
                NButton.image.sprite = Resources.Load<Sprite>("Images/Game/UI/no");
                ChaneSize("noraml", isfade);
                ContinuePanel.SetActive(true);
                // The page fades in after 0.5 seconds, and only once that fade completes does the
                // countdown timer and its sound start.
                ContinuePanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.5f).SetUpdate(true)
                    .OnComplete(() =>
                    {
                        _tag = MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 1f, (count, max) =>
                        {
                            // The label shows max minus count; when count reaches max, cancel runs
                            // as though No was pressed, ending the game.
                            ContinuePanel.transform.Find("No").GetComponent<Text>().text = (max - count).ToString();
                            if (max == count) { cancel(); }
                        },10,true,1f, true);
                        if (GameDataManager.gameParam.isSound)
                        {
                            Singleton_Normal<AudioController>.Instance.SoundPlay("countdown",0.85f);
                        }
                    });
                // Set right away so the label already reads 10 during the 0.5 s delay before the
                // timer starts.
                ContinuePanel.transform.Find("No").GetComponent<Text>().text = "10";
                break;
            case "OverPanel":

                // Counts every game-over display; the fade callback below skips the random ad when
                // this count is exactly 4 or 20.
                GameDataManager.gameParam.resetTime ++ ;
                
                YButton.image.sprite  = Resources.Load<Sprite>("Images/Game/UI/restart");
                NButton.image.sprite = Resources.Load<Sprite>("Images/Game/UI/rank");
                ChaneSize("big", isfade);
                OverPanel.SetActive(true);
                GameDataManager.gameParam.isFirst = false;
                // Each best is raised only when the current run beats it, and submitted to its
                // leaderboard only when the game server is working; otherwise the new best is just
                // saved locally.
                if (ZombieManager.get.zombieKill > GameDataManager.gameParam.max_zombie){
                    GameDataManager.gameParam.max_zombie = ZombieManager.get.zombieKill ;
                    if(Singleton_Normal<GameServerManager>.Instance.IsWorking) {
                        Singleton_Normal<GameServerManager>.Instance.SubmitScore("zombieR", GameDataManager.gameParam.max_zombie);
                    }
                }
                
                if(ZombieManager.get.bossKill > GameDataManager.gameParam.max_boss){
                    GameDataManager.gameParam.max_boss = ZombieManager.get.bossKill ;
                    if(Singleton_Normal<GameServerManager>.Instance.IsWorking) {
                        Singleton_Normal<GameServerManager>.Instance.SubmitScore("bossR", GameDataManager.gameParam.max_boss);
                    }
                }

                // Distance is rounded before comparing, e.g. 123.6 becomes 124, so both the
                // compare and the stored value use the same integer.
                if (Mathf.RoundToInt(PlayerManager.get.PlayerDistance) > GameDataManager.gameParam.max_dis){
                    GameDataManager.gameParam.max_dis = Mathf.RoundToInt(PlayerManager.get.PlayerDistance) ;
                    if(Singleton_Normal<GameServerManager>.Instance.IsWorking) {
                        Singleton_Normal<GameServerManager>.Instance.SubmitScore("disR", GameDataManager.gameParam.max_dis);
                    }
                }
                
                // LiveTime is divided by 60 and rounded, e.g. 170 gives 2.83, which rounds to 3;
                // that value is what the compare stores and what the label shows with an "s"
                // suffix.
                if (Mathf.RoundToInt(GameManager.get.LiveTime / 60f) > GameDataManager.gameParam.max_time){
                    GameDataManager.gameParam.max_time = Mathf.RoundToInt(GameManager.get.LiveTime / 60f );
                    if(Singleton_Normal<GameServerManager>.Instance.IsWorking) {
                        Singleton_Normal<GameServerManager>.Instance.SubmitScore("timeR", GameDataManager.gameParam.max_time);
                    }
                }
                
                // Persists the updated bests and resetTime before the panel shows them.
                GameDataManager.Instance.writeData();

                // Four lines in fixed order: zombie kills, boss kills, distance with "m", time
                // with "s".
                OverPanel.transform.Find("No").GetComponent<Text>().text =
                     GameDataManager.gameParam.max_zombie.ToString()
                        + "\n" + GameDataManager.gameParam.max_boss.ToString()
                        + "\n" + GameDataManager.gameParam.max_dis.ToString() + "m"
                        + "\n" + GameDataManager.gameParam.max_time.ToString() + "s";
                
                Singleton_Normal<AudioController>.Instance.SoundStop("BOSSbg",1.5f);
                
                OverPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.5f).SetUpdate(true)
                    .OnComplete(() =>
                    {
                      
                        if (GameDataManager.gameParam.isMusic)
                        {
                            Singleton_Normal<AudioController>.Instance.BGMPlay("over1", 1f , 0.5f);
                        }
                        
                        // The empty branch means no ad is tried on the 4th or 20th game over; on
                        // other counts, with ads on, one shows with probability 4 in 10, because
                        // Random.Range(0, 10) returns integers 0 to 9.
                        if(GameDataManager.gameParam.resetTime == 4 || GameDataManager.gameParam.resetTime == 20) {
                        }else if (GameDataManager.gameParam.isShowAds)
                        {
                            if (Random.Range(0, 10) < 4) 
                            {
                                AdServerManager.Instance.ShowAd_Normal();
                            }
                        }

                    });
                
                break;
            case "SetupPanel":
                YButton.image.sprite  = Resources.Load<Sprite>("Images/Game/UI/save");
                NButton.image.sprite = Resources.Load<Sprite>("Images/Game/UI/cancel");
                // Snapshot taken before any toggle so cancel can restore it.
                _musicOnOpen = GameDataManager.gameParam.isMusic;
                _soundOnOpen = GameDataManager.gameParam.isSound;
                if (GameDataManager.gameParam.isMusic)
                {
                    SetupPanel.transform.Find("MButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/ON");
                }
                else
                {
                    SetupPanel.transform.Find("MButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/OFF");
                }

                if (GameDataManager.gameParam.isSound)
                {
                    SetupPanel.transform.Find("SButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/ON");
                }
                else
                {
                    SetupPanel.transform.Find("SButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/OFF");
                }

                // Remove-ads and restore buttons are usable only while ads are still shown.
                SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                
                ChaneSize("noraml", isfade);
                SetupPanel.SetActive(true);

                SetupPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.5f).SetUpdate(true)
                .OnComplete(() =>
                {

                });
                 
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Fades the popup and its buttons in and animates the background anchors to a target chosen by
    /// screen shape; "noraml" and "big" are the only types handled, and any other value skips the
    /// anchor step.
    /// </summary>
    public void ChaneSize(string type, bool fadeIn = true)
    {
        if (fadeIn)
        {
            // When fadeIn is false the popup keeps its current alpha and the background starts
            // from its present anchors instead of the small starting box below.
            canvasG.alpha = 0;
            canvasG.DOFade(1, 0.2f).SetDelay(0.1f).SetUpdate(true);
        }
        buttonG.alpha = 0;
        // Buttons appear after 0.4 s on the settings page and after 1 s elsewhere, so they show
        // only once the background has grown.
        buttonG.DOFade(1, 0.4f).SetDelay(_curType == "SetupPanel"? 0.4f: 1f).SetUpdate(true);

        Vector2 v1;
        Vector2 v2;
        Vector2 v3;
        Vector2 v4;
        // Aspect ratio picks the layout: 1920x1080 gives 1.78, over 1.5, and takes the wider set;
        // 1024x768 gives 1.33 and takes the taller set.
        if (GameManager.get.visibleSize.x / GameManager.get.visibleSize.y > 1.5f)
        {
            v1 = new Vector2(0.75f, 0.8f);
            v2 = new Vector2(0.25f, 0.3f);
            v3 = new Vector2(0.75f, 0.3f);
            v4 = new Vector2(0.25f, 0.05f);
            if (fadeIn)
            {
                // Small starting box from which the background tweens out to v1 and v2.
                bgRT.anchorMin = new Vector2(0.25f, 0.65f);
                bgRT.anchorMax = new Vector2(0.55f, 0.8f);
            }

        }
        else
        {
            v1 = new Vector2(0.8f, 0.8f);
            v2 = new Vector2(0.2f, 0.4f);
            v3 = new Vector2(0.8f, 0.4f);
            v4 = new Vector2(0.2f, 0.15f);
            if (fadeIn)
            {
                bgRT.anchorMin = new Vector2(0.2f, 0.6f);
                bgRT.anchorMax = new Vector2(0.55f, 0.8f);
            }

        }


        switch (type)
        {
            case "noraml":
                // The settings page grows in 0.2 s; the other pages take 0.4 s.
                bgRT.DOAnchorMax(v1, _curType == "SetupPanel"? 0.2f :0.4f).SetDelay(0.1f).SetUpdate(true);
                bgRT.DOAnchorMin(v2 , _curType == "SetupPanel"? 0.2f :0.4f).SetDelay(0.1f).SetUpdate(true);
                // In "noraml" the buttons snap to their anchors at once; only the background
                // animates.
                buttonRT.anchorMin = v4;
                buttonRT.anchorMax = v3;
                break;
            case "big":
                // "big" grows the background 0.05 up and 0.05 down and moves the button strip 0.05
                // lower; on a wide screen that gives background anchors from (0.25,0.25) to
                // (0.75,0.85) and buttons from (0.25,0.0) to (0.75,0.25).
                v1.y += 0.05f;
                v2.y -= 0.05f;
                v3.y -= 0.05f;
                v4.y -= 0.05f;
                bgRT.DOAnchorMax(v1, 0.4f).SetDelay(0.1f).SetUpdate(true);
                bgRT.DOAnchorMin(v2 , 0.4f).SetDelay(0.1f).SetUpdate(true);

                buttonRT.DOAnchorMax(v3, 0.4f).SetDelay(0.1f).SetUpdate(true);
                buttonRT.DOAnchorMin(v4 , 0.4f).SetDelay(0.1f).SetUpdate(true);
                break;
        }
    }

    /// <summary>
    /// Handler for the No button and for the countdown reaching zero; the click sound plays in both
    /// cases.
    /// </summary>
    public void cancel()
    {
        if (GameDataManager.gameParam.isSound)
        {
            Singleton_Normal<AudioController>.Instance.SoundPlay("punkbutton", 0.85f);
        }
        switch (_curType)
        {
            case "ContinuePanel":

                if(Singleton_Normal<AudioController>.Instance.isSoundPlaying("countdown")) {
                    Singleton_Normal<AudioController>.Instance.SoundStop("countdown", 0);
                }
                
                // Stops the countdown so it cannot call cancel a second time while the page fades.
                MUtilsox.Instance.KillDoBeforeTime(_tag);
                buttonG.DOFade(0, 0.3f).SetUpdate(true);
                ContinuePanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetDelay(0.05f).SetUpdate(true)
                    .OnComplete(() =>
                    {
                        // Only the continue page and buttons fade here; gameOver is left to handle
                        // the screen that follows.
                        GameManager.get.gameOver();
                });
                
                break;
            case "OverPanel":

                // When the server is not yet working, OpenServer is asked to start it, and initGCR
                // then submits the stored bests and opens the leaderboards.
                if(Singleton_Normal<GameServerManager>.Instance.IsWorking) {
                    Singleton_Normal<GameServerManager>.Instance.ShowAllLeaderBoards();
                }else{
                    Singleton_Normal<GameServerManager>.Instance.OpenServer(initGCR);     
                }

                break;
            case "SetupPanel":
                // The settings flags are restored only after the fade completes, and music is
                // resumed or paused only if it differs from the open-time value; the game resumes
                // afterwards.
                canvasG.DOFade(0, 0.2f).SetDelay(0.05f).SetUpdate(true)
                 .OnComplete(() =>
                 {
                     if (_musicOnOpen != GameDataManager.gameParam.isMusic)
                     {
                         GameDataManager.gameParam.isMusic = _musicOnOpen;
                         if (GameDataManager.gameParam.isMusic)
                         {
                             Singleton_Normal<AudioController>.Instance.BGMReplay();
                         }
                         else
                         {
                             Singleton_Normal<AudioController>.Instance.BGMPause();
                         }

                     }
                     
                     if(_soundOnOpen != GameDataManager.gameParam.isSound){
                         GameDataManager.gameParam.isSound = _soundOnOpen;
                     }
                     
                     OnClosePanel();
                     GameManager.get.gameRusme();
                 });
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Handler for the Yes button; what it does depends on the page recorded in _curType.
    /// </summary>
    public void ok()
    {

        if (GameDataManager.gameParam.isSound)
        {
            Singleton_Normal<AudioController>.Instance.SoundPlay("punkbutton",0.85f);
        }
        switch (_curType)
        {
            case "ContinuePanel":
                // Outside the Windows editor, with ads on, continuing requires a completed reward
                // ad; without ads, or in the editor, the game continues at once.
                if (GameDataManager.gameParam.isShowAds && Application.platform != RuntimePlatform.WindowsEditor)
                {
                    // If no reward ad is ready, a connection notice is shown and the countdown
                    // keeps running, so the player can still retry or let it expire.
                    if (AdServerManager.Instance.isRewardAdReady())
                    {
                        // The countdown is stopped before the ad shows so it cannot end the game
                        // while the ad plays.
                        MUtilsox.Instance.KillDoBeforeTime(_tag);
                        AdServerManager.Instance.ShowAd_Reward(RewardAdOver);
                    }
                    else
                    {
                        UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請檢查您的網絡連接" : "Please check your internet connection");
                    }
                }
                else
                {
                    MUtilsox.Instance.KillDoBeforeTime(_tag);
                    RewardAdOver(true);
                }



                break;
            case "OverPanel":
                canvasG.DOFade(0, 0.2f).SetDelay(0.05f).SetUpdate(true)
                    .OnComplete(() =>
                    {

                        OnClosePanel();
                        GameManager.get.gameRestart();
                    });
                break;
            case "SetupPanel":
                canvasG.DOFade(0, 0.2f).SetDelay(0.05f).SetUpdate(true)
                    .OnComplete(() =>
                    {
                        // Saving is the only difference from cancel: the toggled flags are written
                        // to storage before the panel closes and the game resumes.
                        GameDataManager.Instance.writeData();
                        OnClosePanel();
                        GameManager.get.gameRusme();
                    });

                break;
            default:
                break;
        }

    }

    /// <summary>
    /// The click sound plays only when turning sound on, because it runs after the flag flips.
    /// </summary>
    public void SSound()
    {
        GameDataManager.gameParam.isSound = !GameDataManager.gameParam.isSound;
        if (GameDataManager.gameParam.isSound)
        {
            Singleton_Normal<AudioController>.Instance.SoundPlay("punkbutton",0.85f);
            SetupPanel.transform.Find("SButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/ON");
        }
        else
        {
            SetupPanel.transform.Find("SButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/OFF");
        }
    }
    /// <summary>
    /// The click plays before the toggle, based on the current sound flag; music is muted through
    /// BGM volume, and turning it off also stops the boss background sound.
    /// </summary>
    public void SMusic()
    {
        if (GameDataManager.gameParam.isSound)
        {
            Singleton_Normal<AudioController>.Instance.SoundPlay("punkbutton",0.85f);
        }
        GameDataManager.gameParam.isMusic = !GameDataManager.gameParam.isMusic;

        if (GameDataManager.gameParam.isMusic)
        {
            SetupPanel.transform.Find("MButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/ON");
            Singleton_Normal<AudioController>.Instance.BGMSetVolume(1);
        }
        else
        {
            SetupPanel.transform.Find("MButton").GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Images/Game/UI/OFF");
            Singleton_Normal<AudioController>.Instance.BGMSetVolume(0);
            Singleton_Normal<AudioController>.Instance.SoundStop("BOSSbg",0);
        }
    }

    /// <summary>
    /// Called with the reward ad result, or directly with true when no ad is needed; true closes
    /// the popup and continues the run, false fades the page and ends the game.
    /// </summary>
    public void RewardAdOver(bool isAll)
    {
        if (isAll)
        {
            canvasG.DOFade(0, 0.2f).SetDelay(0.05f).SetUpdate(true)
                .OnComplete(() =>
                {
                    OnClosePanel();
                    GameManager.get.gameContinue();
                });
        }else{
            buttonG.DOFade(0, 0.2f).SetUpdate(true);
            ContinuePanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetDelay(0.05f).SetUpdate(true)
            .OnComplete(() =>
            {
                GameManager.get.gameOver();
            });
        }
    }

    /// <summary>
    /// Both purchase buttons are disabled first to block repeat taps while the request is pending;
    /// every failure path sets them back to match isShowAds.
    /// </summary>
    public void buyRemoveAds()
    {
        SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = false;
        SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = false;
        if(BillingServerManager.Instance.IsWorking) {
            UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
            // An already owned product skips the store and goes straight to the success path with
            // an empty id.
            if(!BillingServerManager.Instance.IsProductPurchased("removeads"))
            {
                BillingServerManager.Instance.addPurchaseResulCalFun(removeAdsR);
                BillingServerManager.Instance.Buy("removeads");
            }else{
                removeAdsR("",true);
            }           

        }else{
            UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "Please check your internet connection");
            SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
        }
        
    }

    /// <summary>
    /// Restore results arrive in restoreR through the registered callback.
    /// </summary>
    public void Restore()
    {
        SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = false;
        SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = false;
        if(BillingServerManager.Instance.IsWorking) {
            UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "請稍等..." : "Please wait...");
            BillingServerManager.Instance.addRestoreResulCalFun(restoreR);
            BillingServerManager.Instance.RestorePurchases();
            
        }else{
            UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "Please check your internet connection");
            SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
        }
    }

    /// <summary>
    /// isR reports whether the restore query itself succeeded; success still counts only if the
    /// remove-ads product now shows as purchased.
    /// </summary>
    private void restoreR(bool isR){
        if(isR) {
            if(BillingServerManager.Instance.IsProductPurchased("removeads"))
            {     
                removeAdsR("Rstore",true);                      
            }else{  
                UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "沒有查詢到購買數據" : "You have not purchased any products");
                SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
                SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            }
        }else{
            UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "查詢購買記錄失敗，請稍後重試" : "Failed to check purchase record, please try again later");
            SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
        }
    }

    /// <summary>
    /// Callback from OpenServer; on success it first submits each stored best above zero, then
    /// opens the leaderboards; on failure it only shows a connection notice.
    /// </summary>
    private void initGCR(bool isR){
        if (isR){
            if(GameDataManager.gameParam.max_zombie > 0) {
                Singleton_Normal<GameServerManager>.Instance.SubmitScore("zombieR", GameDataManager.gameParam.max_zombie);
            }
            if(GameDataManager.gameParam.max_boss > 0) {
                Singleton_Normal<GameServerManager>.Instance.SubmitScore("bossR", GameDataManager.gameParam.max_boss);
            }
            if(GameDataManager.gameParam.max_dis > 0) {
                Singleton_Normal<GameServerManager>.Instance.SubmitScore("disR", GameDataManager.gameParam.max_dis);
            }
            if(GameDataManager.gameParam.max_time > 0) {
                Singleton_Normal<GameServerManager>.Instance.SubmitScore("timeR", GameDataManager.gameParam.max_time);
            }
            Singleton_Normal<GameServerManager>.Instance.ShowAllLeaderBoards();
        }else{
            UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "無法連接到網絡" : "Please check your internet connection");
        }
    }


    /// <summary>
    /// On success, ads are turned off for good, the flag is saved and both buttons stay disabled;
    /// id "Rstore" picks the restore message, and any other id picks the thank-you message.
    /// </summary>
    private  void removeAdsR(string id ,bool isR){
        if (isR){
                GameDataManager.gameParam.isShowAds = false;
                GameDataManager.Instance.writeData();
                SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = false;
                SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = false;
                if(id == "Rstore"){
                    UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "恢復購買成功，已為您移除所有廣告" : "The purchases has been successfully restored and all ads have been removed for you.");
                }else{
                    UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "感謝您的支持，已為您移除所有廣告" : "Thanks! All ads have been removed.");
                }

        }else{
            UM_NotificationController.Instance.ShowNotificationPoup(string.Empty, (GameDataManager.gameParam.language == "CN") ? "購買取消" : "Purchase canceled.");
            SetupPanel.transform.Find("Button_AD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
            SetupPanel.transform.Find("Button_RAD").gameObject.GetComponent<Button>().interactable = GameDataManager.gameParam.isShowAds;
        }       

    }

    /// <summary>
    /// Opens the store page for the game through MUtilsox.
    /// </summary>
    public void Star(){
        MUtilsox.Instance.OpenStoreURL("com.example.ZombieRoad");
    }

}
