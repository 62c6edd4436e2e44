/*
 * Names the UI panels: main, continue, game-over and universal.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public enum UIPanelType {
    MainPanel,
    ContinuePanel,
    OverPanel,
    UniversalPanel
}
