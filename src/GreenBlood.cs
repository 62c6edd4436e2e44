/*
 * Spawns a blood splat with a random sprite, tilt and effect seed. It grows from 0.1 scale while
 * its alpha tweens to 0.8, waits a randomized delay, then tweens disintegration to 1, decrements
 * ZombieManager's greenPool and destroys itself.
 */
using UnityEngine;
using DG.Tweening;
public class GreenBlood : MonoBehaviour {
	public _2dxFX_DesintegrationFX Desintegration;
	public Sprite[] SP;
	public float FadeInTime = 0.3f;
	public float DelayTime = 8.5f;
	public float FadeOutTime = 2.5f;
	void Start () {
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		transform.rotation = Quaternion.Euler(0 ,0 ,Random.Range(-45f,45f));
		Desintegration._Alpha = 0;
		Desintegration.Seed = Random.Range(0.01f ,1);
		// With the default 8.5, the delay falls between 8.0 and 10.5 seconds.
		DelayTime = Random.Range(DelayTime-0.5f, DelayTime+2);
		GetComponent<SpriteRenderer>().sprite = SP[Random.Range(0, SP.Length)];
		
		DOTween.To(() => Desintegration._Alpha, x => Desintegration._Alpha = x, 0.8f, FadeInTime / 2f).SetEase(Ease.InSine);
		transform.DOScale(0.8f + Random.Range(-0.05f, 0.2f), FadeInTime).SetEase(Ease.InOutQuart);
		DOTween.To(() => Desintegration.Desintegration, x => Desintegration.Desintegration = x, 1, FadeOutTime).SetEase(Ease.Linear).SetDelay(DelayTime).OnComplete(()=>{
			ZombieManager.get.greenPool--;
			Destroy(gameObject);
		});

	}
}
