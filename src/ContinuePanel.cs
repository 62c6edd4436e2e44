/*
 * Modal panel that offers to continue or end the current game, shown and hidden through
 * UIManager's panel stack. The stack drives it through the BasePanel hooks, which toggle a cached
 * CanvasGroup. ok and cancel each play a click sound, pop the panel and then tell GameManager to
 * continue or to finish.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameJolt.API; //GameJolt.API namespace
using GameJolt.API.Objects;
using UnityEngine.SceneManagement;


public class ContinuePanel : BasePanel
{

    CanvasGroup canvasG;

    // Use this for initialization
    void Start()
    {
        if (canvasG == null)
        {
            // Cached once here; every lifecycle hook returns early while it is still null.
            canvasG = GetComponent<CanvasGroup>();
        }
    }
    public void OnClosePanel()
    {
        UIManager.Instance.popPanel();
    }

    public void OnPushPanel(string type)
    {
        // Enum.Parse throws when type is not an exact UIPanelType name.
        UIPanelType uipType = (UIPanelType)Enum.Parse(typeof(UIPanelType), type);
        UIManager.Instance.pushPanel(uipType);
    }
    /*出栈隐藏*/
    public override void onPause()
    {
        if (canvasG == null)
        {
            return;
        }
        // Pausing blocks input only and leaves alpha as it is, so the panel stays visible under
        // the panel pushed over it.
        canvasG.blocksRaycasts = false;
    }

    /*退出界面*/
    public override void onExit()
    {
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = false;
        canvasG.alpha = 0;
    }

    /*重新显示*/
    public override void onResume()
    {
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }

    /*进入界面*/
    public override void onEnter()
    {
        if (GameDataManager.gameParam.isSound)
        {
        }
        if (canvasG == null)
        {
            return;
        }
        canvasG.blocksRaycasts = true;
        canvasG.alpha = 1;
    }

    void Update()
    {

        if (!GameManager.get.isGaming)
        {
            return;
        }

    }

    /*取消*/
    public void cancel()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("punkbutton", 0.85F, 1f, 0f);
        }
        OnClosePanel();

        // Runs after the pop, so the panel is already off the stack when the game ends.
        GameManager.get.gameOver();
    }

    /*继续*/
    public void ok()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("punkbutton", 0.85F, 1f, 0f);
        }
        OnClosePanel();

        GameManager.get.gameContinue();

    }

}
