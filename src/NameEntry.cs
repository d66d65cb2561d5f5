/*
 * Shows the current player's saved name by reading the player number and that player's name from
 * PlayerPrefs.
 */
using UnityEngine;


[System.Serializable]
public class NameEntry : MonoBehaviour
{
    public UIPanelManager PanelMgr;
    public DynamicFontSizeSpriteText NameTextField;
    
    private int CurPlayer = 1;
    
    public void StartNameEntry()
    {
        CurPlayer = PlayerPrefs.GetInt("CurrentPlayer");
        // For example, player 2 reads the key Player2Name.
        string PlayerName = PlayerPrefs.GetString("Player" + CurPlayer + "Name");
        NameTextField.Text = PlayerName;
    }

    public void Update()
    {
    }

    public void Main()
    {
    }
}
