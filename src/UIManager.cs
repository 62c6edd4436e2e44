// Stack of UI panels: the object Canvas/<type> in the scene, found by its type name.
using System.Collections.Generic;
using UnityEngine;

public class UIManager {
	private static UIManager _instance;

	public static UIManager Instance {
		get {
			if (_instance == null) {
				_instance = new UIManager();
			}
			return _instance;
		}
	}

	private Stack<BasePanel> _panelStack = new Stack<BasePanel>();
	private Dictionary<UIPanelType, BasePanel> _panelDict = new Dictionary<UIPanelType, BasePanel>();

	/// <summary>
	/// 显示面板：暂停栈顶面板，进入新面板并入栈
	/// </summary>
	public void pushPanel(UIPanelType type) {
		BasePanel panel = getPanel(type);
		if (panel == null) return;
		if (_panelStack.Count > 0) {
			_panelStack.Peek().onPause();
		}
		panel.onEnter();
		_panelStack.Push(panel);
	}

	/// <summary>
	/// 关闭栈顶面板，恢复下一个面板
	/// </summary>
	public void popPanel() {
		if (_panelStack.Count <= 0) return;
		_panelStack.Pop().onExit();
		if (_panelStack.Count > 0) {
			_panelStack.Peek().onResume();
		}
	}

	public BasePanel getCurPanel() {
		if (_panelStack.Count <= 0) return null;
		return _panelStack.Peek();
	}

	public void ClearAllPanel() {
		_panelStack.Clear();
		_panelDict.Clear();
	}

	// Cached per type; found again once the cached panel is gone (scene reloaded).
	private BasePanel getPanel(UIPanelType type) {
		BasePanel panel;
		if (_panelDict.TryGetValue(type, out panel) && panel != null) {
			return panel;
		}
		GameObject go = GameObject.Find("Canvas/" + type);
		if (go == null) {
			Debug.Log("UIManager: no panel Canvas/" + type);
			return null;
		}
		panel = go.GetComponent<BasePanel>();
		if (panel == null) {
			Debug.Log("UIManager: Canvas/" + type + " has no BasePanel");
			return null;
		}
		panel.type = type;
		_panelDict[type] = panel;
		return panel;
	}
}
