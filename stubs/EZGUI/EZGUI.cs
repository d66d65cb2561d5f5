// Replacement for the EZ GUI sprite/GUI kit: texts the game sets and the host shows, sprite
// animations by index, panels brought in and dismissed by name, and toggle buttons.
using System.Linq;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    [SerializeField] string text = "";
    public float characterSize = 1;
    public virtual string Text { get => text; set => text = value ?? ""; }
}

public class PackedSprite : MonoBehaviour
{
    public int playingAnim = -1;
    public void PlayAnim(int index) => playingAnim = index;
}

public class UIPanel : MonoBehaviour { }

/// <summary>Its panels are children with a UIPanel; bringing one in activates it and makes it current.</summary>
public class UIPanelManager : MonoBehaviour
{
    public UIPanel CurrentPanel;

    public void BringIn(string panelName) => BringInImmediate(panelName);
    public void BringInImmediate(string panelName)
    {
        var panel = GetComponentsInChildren<UIPanel>(true).FirstOrDefault(p => p.name == panelName);
        if (!panel) { Debug.Log("UIPanelManager: no panel " + panelName); return; }
        panel.gameObject.SetActiveRecursively(true);
        CurrentPanel = panel;
    }
    /// <summary>A dismissed panel stays active; there is no current panel after it.</summary>
    public void Dismiss() => CurrentPanel = null;
}

/// <summary>A button with states; state 0 is "on".</summary>
public class UIStateToggleBtn : MonoBehaviour
{
    public int StateNum;
    public void SetToggleState(int state) => StateNum = state;
}

public class UIBtnChangePanel : MonoBehaviour { }
