using UnityEngine;

/// <summary>
/// Base of the UI panels that UIManager stacks.
/// </summary>
public class BasePanel : MonoBehaviour {
	public UIPanelType type;

	/*进入界面*/
	public virtual void onEnter() {
	}

	/*被上层界面覆盖*/
	public virtual void onPause() {
	}

	/*上层界面关闭，回到本界面*/
	public virtual void onResume() {
	}

	/*退出界面*/
	public virtual void onExit() {
	}
}
