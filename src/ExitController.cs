/*
 * Implements a double-press exit on the Escape key for an object that persists across scene loads,
 * and does nothing until init is called. The first release shows a notification popup in the
 * system language. A second release within about 120 frames cancels local notifications and quits.
 */
using UnityEngine;
using SA.Common.Pattern;



public class ExitController : Singleton_Normal<ExitController>
{
	bool _isInstanced = false;

	/// <summary>
	/// Stays 0 when idle. After the first press it rises by one every frame, so a press while it is
	/// above 1 quits, and passing 120 resets it to 0.
	/// </summary>
	int escapeTimes = 0;

	// Use this for initialization
	void Awake ()
	{
		escapeTimes = 0;
		DontDestroyOnLoad (gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!_isInstanced)
			return;
		if (Input.GetKeyUp (KeyCode.Escape)) {
			escapeTimes++;
			if (escapeTimes == 1) {
				string str = "Press again to EXIT";
				if (Application.systemLanguage == SystemLanguage.ChineseSimplified) {
					str = "确认要退出么";
				} else if (Application.systemLanguage == SystemLanguage.ChineseTraditional) {
					str = "確認要退出嗎";
				} else if (Application.systemLanguage == SystemLanguage.Japanese) {
					str = "本当に閉じるませんか";
				}  else if (Application.systemLanguage == SystemLanguage.Russian) {
					str = "Вы действительно хотите выйти из игры";
				}else if (Application.systemLanguage == SystemLanguage.Portuguese) {
					str = "Tem certeza de que quer sair do jogo";
				} else {
					str = "Press again to EXIT";
				}
				UM_NotificationController.Instance.ShowNotificationPoup (string.Empty, str);

			}
			if (escapeTimes > 1) {
				UM_NotificationController.Instance.CancelAllLocalNotifications ();
				Application.Quit ();
			}

		}
		if (escapeTimes > 0) {
			escapeTimes ++;
		}

		if (escapeTimes > 120) {
			escapeTimes = 0;
		}
	}


	public void init(){
		_isInstanced = true;



	}
}
