using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The score card of one player: ten frames, every ball's pin count in Sets, and the streaks and
/// totals that LevelController keeps.
/// </summary>
[Serializable]
public class PlayerCard
{
    public Frame[] FrameData = new Frame[10];
    public List<int> Sets = new List<int>();
    public int CurrentFrame;
    // Balls thrown at the current rack: 1 after a first ball.
    public int BaseCurrentSet;
    public int StrikeStreak;
    public int OpenFrameStreak;
    public int NonOpenFrameStreak;
    public int GoldenPins;
    public int PrevGoldenPins;
    public int NumStrikes;
    public int NumSpares;
    public int TipNum;
    public int PlayerPos;
    public string PlayerName = string.Empty;
    public GameObject FinalScoreCard;
    private int RackPins;

    public PlayerCard()
    {
        for (int i = 0; i < 10; i++)
            FrameData[i] = new Frame();
        FrameData[9].LastFrame = true;
    }

    /// <summary>
    /// Records a ball and answers the state LevelController enters next: Strike, Spare,
    /// FrameOver (a frame 1-9 ends open) or Continue.
    /// </summary>
    public string SetScore(int pins)
    {
        Frame frame = FrameData[CurrentFrame];
        int index = Sets.Count;
        Sets.Add(pins);
        BaseCurrentSet++;
        string result = "Continue";
        if (BaseCurrentSet == 1 && pins == 10)
            result = "Strike";
        else if (BaseCurrentSet == 2 && RackPins + pins == 10)
            result = "Spare";
        else if (BaseCurrentSet == 2 && !frame.LastFrame)
            result = "FrameOver";
        RackPins += pins;
        StrikeStreak = result == "Strike" ? StrikeStreak + 1 : 0;

        if (frame.LastFrame)
        {
            frame.ScoreIndex.Add(index);
            if (result == "Strike" && frame.ScoreIndex.Count == 1)
                frame.FrameAward = "Strike";
            if (result != "Continue" && frame.FrameState == string.Empty)
                frame.FrameState = result;
            if (IsPlayerGameOver())
                EndFrame(frame.FrameState != string.Empty);
        }
        else if (result == "Strike")
        {
            frame.ScoreIndex.AddRange(new int[] { index, index + 1, index + 2 });
            frame.FrameState = result;
            EndFrame(true);
        }
        else if (result == "Spare")
        {
            frame.ScoreIndex.AddRange(new int[] { index, index + 1 });
            frame.FrameState = result;
            EndFrame(true);
        }
        else
        {
            frame.ScoreIndex.Add(index);
            if (result == "FrameOver")
            {
                frame.FrameState = "Open";
                EndFrame(false);
            }
        }
        UpdateScores();
        Debug.Log("SetScore " + pins + " frame " + (CurrentFrame + 1) + ": " + result + " total " + GetCurrentScore());
        return result;
    }

    private void EndFrame(bool marked)
    {
        OpenFrameStreak = marked ? 0 : OpenFrameStreak + 1;
        NonOpenFrameStreak = marked ? NonOpenFrameStreak + 1 : 0;
    }

    // Each frame's Score is the running total up to it, from the balls thrown so far.
    private void UpdateScores()
    {
        int total = 0;
        foreach (Frame frame in FrameData)
        {
            foreach (int setIndex in frame.ScoreIndex)
                if (setIndex < Sets.Count)
                    total += Sets[setIndex];
            frame.Score = total;
        }
    }

    /// <summary>
    /// Called after Strike, Spare and FrameOver: moves to the next frame and answers true when
    /// the turn passes. In the tenth frame a cleared rack is set up again, and the turn passes
    /// only once the frame is complete.
    /// </summary>
    public bool IncFrame()
    {
        BaseCurrentSet = 0;
        RackPins = 0;
        if (!FrameData[CurrentFrame].LastFrame)
        {
            CurrentFrame++;
            return true;
        }
        return IsPlayerGameOver();
    }

    /// <summary>The tenth frame is complete: three balls, or two without a strike or spare.</summary>
    public bool IsPlayerGameOver()
    {
        Frame last = FrameData[9];
        return CurrentFrame == 9 && (last.ScoreIndex.Count == 3 || (last.ScoreIndex.Count == 2 && last.FrameState == string.Empty));
    }

    public int GetCurrentScore()
    {
        return FrameData[CurrentFrame].Score;
    }
}
