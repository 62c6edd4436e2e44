using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stack of UI panels: each panel is the scene object under Canvas named after its type.
/// </summary>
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
		panel = GameObject.Find("Canvas/" + type).GetComponent<BasePanel>();
		panel.type = type;
		_panelDict[type] = panel;
		return panel;
	}
}
