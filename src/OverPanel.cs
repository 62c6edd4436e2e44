/*
 * Game-over panel on UIManager's panel stack, with buttons to restart or to rank. Its BasePanel
 * hooks toggle a cached CanvasGroup, and onEnter also starts the game-over music. restart plays a
 * click sound, pops the panel and then asks GameManager to restart.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using GameJolt.API; //GameJolt.API namespace
using GameJolt.API.Objects;
using UnityEngine.SceneManagement;

public class OverPanel : BasePanel
{

    CanvasGroup canvasG;

    // Use this for initialization
    void Start()
    {
        if (canvasG == null)
        {
            // Cached once here; hooks that run before that skip their CanvasGroup changes.
            canvasG = GetComponent<CanvasGroup>();
        }
    }

    public void OnClosePanel()
    {
        UIManager.Instance.popPanel();
    }

    public void OnPushPanel(string type)
    {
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
        // Only input is blocked; the panel stays drawn beneath whatever is pushed above it.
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
            // The music starts even while canvasG is still null, because the null check comes
            // after it.
            AudioController.Instance.BGMPlay("over1", 0.85f);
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

    /*排行*/
    public void rank()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("punkbutton", 0.85F, 1f, 0f);
        }

        print("Show rank.");
    }

    /*重新开始*/
    public void restart()
    {
        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("punkbutton", 0.85F, 1f, 0f);
        }
        OnClosePanel();

        // Called after the pop, so the panel is off the stack before the restart begins.
        GameManager.get.gameRestart();
    }

}
