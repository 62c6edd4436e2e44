/*
 * Pops up a label once and then removes it. It starts at zero scale, and after 0.5 s it rises 40
 * units and grows to scale 2 over 0.7 s. From 1.2 s it fades out over 0.5 s, then destroys itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BossLab : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        this.rectTransform().localScale = Vector3.zero;
        this.rectTransform().DOMoveY(this.rectTransform().position.y + 40, 0.7f).SetDelay(0.5f).SetEase(Ease.OutBack);
        this.rectTransform().DOScale(2, 0.7f).SetDelay(0.5f).SetEase(Ease.OutBack);
        GetComponent<Text>().DOFade(0, 0.5f).SetDelay(1.2f).OnComplete(killSelf);
    }

    private void killSelf()
    {
        Destroy(gameObject);
    }

}
