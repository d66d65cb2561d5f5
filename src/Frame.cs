using System;
using System.Collections.Generic;

/// <summary>
/// One frame of a player's score card. ScoreIndex holds the indices in PlayerCard.Sets that
/// count for the frame; CardFrame holds the card's texts (slot 0 the total, 1..3 the balls).
/// </summary>
[Serializable]
public class Frame
{
    public List<int> ScoreIndex = new List<int>();
    public List<SpriteText> CardFrame = new List<SpriteText>();
    public int Score;
    public string FrameState = string.Empty;
    public string FrameAward = string.Empty;
    public bool LastFrame;
}
