/*
 * Tracks the player's ammunition as a row of slot icons, each with an energy-bar fill, where a bar
 * at 1 counts as a loaded bullet. initBuletIcon empties and shows the active slots, then a
 * repeated MUtilsox callback fills them one by one through BuletInitBack and finally turns
 * shooting back on. BuletShoot, BuletBack, BuletHit and plusBulet then spend, return, partly
 * refill and add slots. All of these share curCount (loaded bullets) and curActived (visible
 * slots), and _buletPower picks the icon tint.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BuletManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the single instance through this.
    /// </summary>
    public static BuletManager get;
    public GameObject[] buletIcon;
    /// <summary>
    /// Loaded bullets, from 0 up to curActived; each fill or return raises it by one.
    /// </summary>
    int curCount = 0;
    public int curBulet { get { return curCount; } }
    //最大子弹数量
    int curActived = 3;

    /// <summary>
    /// Raised by 25 per PowerUP call; the ranges up to 100, up to 125 and above 125 select the
    /// three icon tints.
    /// </summary>
    int _buletPower = 100;
    public int BuletDamag { get { return _buletPower; } }

    void Awake()
    {

        get = this;
    }

    //隐藏增加的子弹icon
    public void initBuletIcon(bool isStart = true)
    {
        // Reset to zero because the loading callback below refills the slots from slot 0 upwards.
        curCount = 0;
        for (int a = 0; a < buletIcon.Length; a++)
        {
            if (a < curActived)
            {
                buletIcon[a].SetActive(true);
            }
            else
            {
                buletIcon[a].SetActive(false);
            }
            // The first and third tiers change only RGB, so the sprite's alpha is kept;
            // Color.white also sets alpha to 1.
            Color tc = buletIcon[a].GetComponent<SpriteRenderer>().color;
            if (_buletPower <= 100)
            {
                tc.r = 0.78431374f;
                tc.g = 0.78431374f;
                tc.b = 0.78431374f;
            }
            else if (_buletPower <= 125)
            {
                tc = Color.white;
            }
            else if (_buletPower > 125)
            {
                tc.b = 0.31372549f;
                tc.g = 0.78431374f;
            }
            buletIcon[a].GetComponent<SpriteRenderer>().color = tc;

            _2dxFX_EnergyBar _2dEB = buletIcon[a].GetComponent<_2dxFX_EnergyBar>();

            _2dEB.BarProgress = 0;
        }



        // Each callback with count below max loads the next slot. The call where count has reached
        // max plays the ready sound, sets canShoot and, when isStart is true, starts the run.
        // Passing curActived + 1 leaves room for one loading call per slot plus that final one.
        MUtilsox.Instance.DoBeforeTime("initBulet", 0.45f, (count, max) =>
        {
            if (count < max)
            {
                BuletInitBack();
            }
            else
            {
                
                if (GameDataManager.gameParam.isSound)
                {
                    AudioController.Instance.SoundPlay("readybulet" + UnityEngine.Random.Range(1, 3), UnityEngine.Random.Range(0.65f, 0.75f), UnityEngine.Random.Range(0.8f, 1.2f), 0f);
                }
                GameManager.get.canShoot = true;
                if (isStart)
                {
                    GameManager.get.beginRun();

                }
            }



        }, curActived + 1, isNow: false, firstDelay: 0, isfix: false);
    }

    //给出初始化子弹的动效
    void BuletInitBack()
    {
        // Stops at curActived so that extra callbacks cannot load past the visible slots.
        if (curCount == curActived)
        {
            return;
        }

        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("inputbulet" + UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(0.65f, 0.75f), UnityEngine.Random.Range(0.8f, 1.2f), 0f);
        }

        _2dxFX_EnergyBar _2dEB = buletIcon[curCount].GetComponent<_2dxFX_EnergyBar>();
        DOTween.To(() => _2dEB.BarProgress, x => _2dEB.BarProgress = x, 1f, 0.1f).SetEase(Ease.InSine);
        curCount++;
    }
    //此处返回使用了哪个子弹
    //返回 1, 2, 3顺序使用或者-1没子弹了
    public int BuletShoot()
    {
        // Returns the 0-based index of the emptied slot, or -1 when no bullet is loaded. The scan
        // runs from the highest active slot down, so with three full slots and curCount 3 it
        // empties slot 2, leaves curCount at 2 and returns 2. If no bar has reached 1 yet, for
        // example while a fill tween is still running, it returns the decremented curCount
        // instead.
        if (curCount <= 0)
        {
            return -1;
        }
        curCount--;
        for (int a = curActived - 1; a >= 0; a--)
        {
            _2dxFX_EnergyBar _2dEB = buletIcon[a].GetComponent<_2dxFX_EnergyBar>();
            if (_2dEB.BarProgress >= 1f)
            {
                _2dEB.BarProgress = 0f;
                return a;
            }
        }
        return curCount;
    }
    //给出一个子弹返回的动效
    public void BuletBack(int id)
    {

        // A full magazine ignores returns; otherwise the given slot is set to full at once,
        // without the tween used while loading.
        if (curCount == curActived)
        {
            return;
        }

        if (GameDataManager.gameParam.isSound)
        {
            AudioController.Instance.SoundPlay("inputbulet" + UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(0.65f, 0.75f), UnityEngine.Random.Range(0.8f, 1.2f), 0f);
        }

        _2dxFX_EnergyBar _2dEB = buletIcon[id].GetComponent<_2dxFX_EnergyBar>();

        _2dEB.BarProgress = 1f;
        curCount++;
    }
    public void BuletHit(int id)
    {
        // Adds 0.14 of a bar to slot id without changing curCount. From empty, seven hits give
        // 0.98 and the eighth crosses 1, after which BuletShoot's scan treats that slot as full.
        if (curCount == curActived)
        {
            return;
        }
        _2dxFX_EnergyBar _2dEB = buletIcon[id].GetComponent<_2dxFX_EnergyBar>();
        _2dEB.BarProgress += 0.14f;
    }

    //给出一个加子弹的动效
    public void plusBulet()
    {
        // buletMax caps the number of visible slots.
        if (curActived >= GameManager.get.buletMax)
        {
            return;
        }
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 2, (count, max) =>
        {
            // curActived still points at the new slot here because it is raised only in
            // OnComplete. Until the 0.2 s fill ends, the new slot lies outside the range that
            // BuletShoot scans and the full checks compare against.
            buletIcon[curActived].SetActive(true);
            if (GameDataManager.gameParam.isSound)
            {
                AudioController.Instance.SoundPlay("inputbulet" + UnityEngine.Random.Range(1, 4), UnityEngine.Random.Range(0.65f, 0.75f), UnityEngine.Random.Range(0.8f, 1.2f), 0f);
            }
            const float OPRATIONTIME = 0.2f;
            _2dxFX_EnergyBar _2dEB = buletIcon[curActived].GetComponent<_2dxFX_EnergyBar>();
            DOTween.To(() => _2dEB.BarProgress, x => _2dEB.BarProgress = x, 1f, OPRATIONTIME).SetEase(Ease.InSine).OnComplete(() =>
            {
                curActived++;
                curCount++;
            });
        }, false);

    }
    public void PowerUP()
    {
        // Each call adds 25, so the first call gives 125 (white icons) and every later call gives
        // 150 or more (tinted icons). Unlike initBuletIcon there is no grey case, because power is
        // never below 125 here.
        _buletPower += 25;
        for (int a = 0; a < buletIcon.Length; a++)
        {
            Color tc = buletIcon[a].GetComponent<SpriteRenderer>().color;
            if (_buletPower <= 125)
            {
                tc = Color.white;
            }
            else if (_buletPower >= 150)
            {
                tc.b = 0.31372549f;
                tc.g = 0.78431374f;
            }
            buletIcon[a].GetComponent<SpriteRenderer>().color = tc;
        }
    }
}
