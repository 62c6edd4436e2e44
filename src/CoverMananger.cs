/*
 * Runs the title screen. Awake caps the frame rate at 60 and loads saved data. Start pulses the
 * label, plays the cover music and initialises the exit, billing and ad services. BeginTouch works
 * only once: it turns the label into a green Loading text, fires three shell shots, and after 1.2
 * s stops the music and starts loading the Game scene asynchronously. Update then adds one last
 * dot and stops.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CoverMananger : MonoBehaviour
{
    private CanvasGroup canvasG;
    private bool isTouched = false;
    private bool isExit = false;
    private Sequence mySequence;
    private AsyncOperation async;

    public RectTransform Panel;
    public GameObject[] shells;
    public Text _lab;
    private Vector2 _pointPos = Vector2.zero;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        GameDataManager.Instance.loadData();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Restores normal time speed on entering this scene.
        Time.timeScale = 1;
        mySequence = DOTween.Sequence();
        mySequence.Append(_lab.DOFade(0.2f, 0.4f));
        mySequence.Append(_lab.DOFade(1f, 0.5f));
        // A value of -1 loops forever; each cycle fades the label to 0.2 and back over 0.9 s until
        // BeginTouch kills it.
        mySequence.SetLoops(-1);

        if (GameDataManager.gameParam.isMusic)
            Singleton_Normal<AudioController>.Instance.BGMPlay("coverBG_1", 1f, 1f);

        Singleton_Normal<ExitController>.Instance.init();
        if (GameDataManager.gameParam.isShowAds)
        {
            BillingServerManager.Instance.init(null);
            AdServerManager.Instance.init();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isExit)
            return;
        if (isTouched)
        {
            // async stays null until loadScene runs 1.2 s after the touch, so the final dot waits
            // for loading to begin.
            if (async == null)
                return;
            _lab.text += ".";
            isExit = true;
        }
    }

    System.Collections.IEnumerator loadScene()
    {
        async = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
        yield return async;
    }

    private void Clear()
    {
    }

    public void BeginTouch()
    {
        if (isTouched)
            return;
        isTouched = true;
        mySequence.Kill();
        Color _labColor = Color.green;
        _labColor.a = 1;
        _lab.color = _labColor;
        _lab.text = "Loading";
        // Each of the 3 shots uses shells[_count - 1], so _count is treated as starting at 1 and
        // shells needs at least three entries.
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 0.25f, (_count, _max) =>
        {
            if (GameDataManager.gameParam.isSound)
                Singleton_Normal<AudioController>.Instance.SoundPlay("shoot" + Random.Range(1, 4), Random.Range(0.25f, 0.4f), 1);
            shells[_count - 1].SetActive(true);
            Panel.DOShakeAnchorPos(0.12f, 20, 10);
            _lab.text += ".";
        }, 3, true);
        MUtilsox.Instance.DoBeforeTime(MUtilsox.DefTag, 1.2f, (_count, _max) =>
        {
            Singleton_Normal<AudioController>.Instance.BGMStop();
            // The coroutine is started by its name string.
            StartCoroutine("loadScene");
        });
    }
}
