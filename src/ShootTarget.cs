using UnityEngine;
using DG.Tweening;

/// <summary>
/// Plays a short black hole effect on a shot mark and then destroys it.
/// </summary>
public class ShootTarget : MonoBehaviour {
	_2dxFX_BlackHole _bh;
	// Use this for initialization
	void Start () {
		_bh = GetComponent<_2dxFX_BlackHole>();
		// Both tweens ignore time scale, so the effect still finishes while the game is slowed or
		// paused.
		DOTween.To(() => _bh._Hole, x => _bh._Hole = x, 0, 0.15f).SetEase(Ease.InSine).SetUpdate(true);
		DOTween.To(() => _bh._Hole, x => _bh._Hole = x, 0.5f, 0.3f).SetEase(Ease.InSine).SetDelay(0.5f).SetUpdate(true).OnComplete(killSelf);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void killSelf() {
		Destroy(gameObject);
	}
}
