/*
 * In-game HUD panel. It fades in from a black cover, forwards touch shooting and joystick movement
 * to GameManager and PlayerManager, toggles pause and the settings panel, shows boss labels and
 * draws the BP bar. A static get exposes the instance once Start runs. _isPause, _isSetup and
 * isTouched keep the buttons and movement from acting twice or out of order.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class MainPanel : BasePanel
{

    CanvasGroup canvasG;

    private bool _isPause = false;
    private bool _isShooted = false;

    private bool _isSetup = false;

    public GameObject pause;
    public GameObject play;

    public GameObject bossLab;

    public RectTransform BPUI;
    public Image BPBase;

    public GameObject CPanel;

    private int _countTouch = 0;

    public static MainPanel get;
    void Start()
    {
        if (canvasG == null)
        {
            canvasG = GetComponent<CanvasGroup>();
        }

        isTouched = false;
        _countTouch = 0;
        get = this;

        // Index 0 puts this panel first among its siblings, so it renders behind them.
        transform.SetSiblingIndex(0);


        CPanel.SetActive(true);

        CPanel.GetComponent<Image>().color = Color.black;
        // SetUpdate(true) makes the fade ignore Time.timeScale, so it still finishes while the
        // game is paused; the cover is deactivated when the fade ends.
        CPanel.GetComponent<Image>().DOFade(0, 2f).SetDelay(0.5f).SetUpdate(true).OnComplete(() =>
        {
            CPanel.SetActive(false);
        });
    }

    public void OnPushPanel(string type)
    {
        UIPanelType uipType = (UIPanelType)Enum.Parse(typeof(UIPanelType), type);
        UIManager.Instance.pushPanel(uipType);
    }
    /*进入界面*/
    public override void onEnter()
    {
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }
    /*出栈隐藏*/
    public override void onPause()
    {
        // Unlike onEnter, these three hooks have no null check, so they need Start to have cached
        // canvasG first.
        canvasG.blocksRaycasts = false;
        canvasG.alpha = 0;
    }

    /*退出界面*/
    public override void onExit()
    {
        canvasG.blocksRaycasts = false;
        canvasG.alpha = 0;
    }

    /*重新显示*/

    public override void onResume()
    {
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }

    public void onTest()
    {
        print("点击");
    }

    void Update()
    {

    }

    /*射击部分*/
    public void UpdateFromJoy()
    {
        if (!GameManager.get.isGaming)
        {
            return;
        }

        // No shooting while the black cover is still on screen.
        if (CPanel.activeSelf)
        {
            return;
        }

        if (GameManager.get.canShoot)
        {
            // Aims at the most recent touch, so this must run while at least one touch is active;
            // Input.GetTouch(-1) throws.
            GameManager.get.shoot(Input.GetTouch(Input.touchCount - 1).position);
        }

    }


    //按钮暂停游戏
    public void OnButtonClick_pause()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("punkbutton", 0.85F, 1f, 0f);
        }
        // _isPause turns repeat presses into no-ops until play is pressed.
        if (!_isPause)
        {
            GameManager.get.gamePause();
            play.SetActive(true);
            pause.SetActive(false);
            _isPause = true;
        }
    }

    public void OnButtonClick_play()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("punkbutton", 0.85F, 1f, 0f);
        }
        if (_isPause)
        {
            GameManager.get.gameRusme();
            play.SetActive(false);
            pause.SetActive(true);
            _isPause = false;
        }
    }

    public void OnButtonClick_setup()
    {
        // _isSetup blocks repeat presses until the callback scheduled below clears it.
        if (_isSetup)
        {
            return;
        }
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("punkbutton", 0.85f, 1f, 0f);
        }
        GameManager.get.gamePause();
        play.SetActive(false);
        pause.SetActive(true);
        _isSetup = true;
        _isPause = false;
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 1f, (count, max) =>
        {
            _isSetup = false;
        });
        // The panel must be pushed before getCurPanel is read. The as-cast yields null, and the
        // next call then throws, if the top panel is not a UniversalPanel.
        UIManager.Instance.pushPanel(UIPanelType.UniversalPanel);

        (UIManager.Instance.getCurPanel() as UniversalPanel).ShowPanel("SetupPanel", true);
    }

    public void showBossLab(string lab,Vector2 pos)
    {
        // Each call creates a new label instance under this panel's RectTransform.
        GameObject lb = Instantiate(bossLab, this.rectTransform());
        lb.GetComponent<Text>().text = lab;
        lb.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }


    bool isTouched = false;
    public void MoveStart()
    {
        isTouched = true;
        PlayerManager.get.isMove = true;
    }
    public void MoveOver()
    {
        isTouched = false;
        PlayerManager.get.isMove = false;
        PlayerManager.get.move = Vector2.zero;
    }

    public void Move(Vector2 move)
    {
      
    }
    public void MoveSpeed(Vector2 move)
    {
        // Movement is forwarded only between MoveStart and MoveOver; MoveOver also zeroes the
        // player's move vector so the player stops.
        if (isTouched == true)
        {
            PlayerManager.get.move = move;
        }
    }

    public void BPUpdate(float BP)
    {
        // Below a third, the bar shifts from white toward red: green and blue both equal BP /
        // 0.33, so BP 0.165 gives (1, 0.5, 0.5). At 0 or below the bar is pure red and shakes for
        // 0.5 s.
        if (BP < 0.33f)
        {
            BPBase.color = new Color(1, BP / 0.33f, BP / 0.33f);
            if (BP <= 0)
            {
                BPUI.DOShakeScale(0.5f, 0.25f);
            }
        }
        else
        {
            BPBase.color = Color.white;
        }
       
        BPBase.fillAmount = BP;
    }
}
