/*
 * Checks PlayerCard's scoring by bowling ball sequences through Bowl and then reading the answers
 * SetScore returned, the flags IncFrame returned, the FrameData entries and the streak counters.
 * Together the tests pin down open-frame totals, when strike and spare bonuses are counted, the
 * tenth frame's bonus ball and how streaks grow and reset.
 */
using System.Linq;
using Xunit;

public class PlayerCardTests
{
    // Bowls the balls as LevelController drives the card: SetScore, then IncFrame after Strike, Spare and FrameOver.
    static (PlayerCard card, string[] answers, bool[] turns) Bowl(params int[] balls)
    {
        var card = new PlayerCard();
        var answers = new string[balls.Length];
        var turns = new bool[balls.Length];
        for (int i = 0; i < balls.Length; i++)
        {
            answers[i] = card.SetScore(balls[i]);
            // IncFrame runs only for an answer other than "Continue", so turns[i] stays false for
            // every "Continue" ball; the perfect-game test relies on this to tell which ball
            // passed the turn.
            if (answers[i] != "Continue") turns[i] = card.IncFrame();
        }
        return (card, answers, turns);
    }

    [Fact]
    public void OpenFramesAndAGutterGame()
    {
        // Twenty zeros make ten open frames. The last answer is "Continue", not "FrameOver", yet
        // the game is over, so the tenth frame's second open ball ends the game without a
        // frame-over answer.
        var (card, answers, _) = Bowl(Enumerable.Repeat(0, 20).ToArray());
        Assert.Equal(0, card.GetCurrentScore());
        Assert.True(card.IsPlayerGameOver());
        Assert.Equal("Continue", answers[19]);
        (card, answers, _) = Bowl(3, 4, 2, 5);
        // For 3, 4 then 2, 5, each second ball answers FrameOver. Frame 0 holds 7, the running
        // total is 7 + 7 = 14, and two open frames in a row give OpenFrameStreak 2.
        Assert.Equal(new[] { "Continue", "FrameOver", "Continue", "FrameOver" }, answers);
        Assert.Equal(7, card.FrameData[0].Score);
        Assert.Equal(14, card.GetCurrentScore());
        Assert.Equal(2, card.OpenFrameStreak);
    }

    [Fact]
    public void StrikeAndSpareBonusesAndWhenTheirTotalsAreKnown()
    {
        // The balls are a strike, then 7 and 3 for a spare, then 4. ScoreIndex lists ball indexes,
        // so frame 0 sums balls 0..2 for 10 + 7 + 3 = 20. Frame 1 sums balls 1..3 for 7 + 3 + 4 =
        // 14, which on top of 20 gives 34.
        var (card, answers, _) = Bowl(10, 7, 3, 4);
        Assert.Equal(new[] { "Strike", "Continue", "Spare", "Continue" }, answers);
        Assert.Equal(new[] { 0, 1, 2 }, card.FrameData[0].ScoreIndex);
        Assert.Equal("Strike", card.FrameData[0].FrameState);
        Assert.Equal(new[] { 1, 2, 3 }, card.FrameData[1].ScoreIndex);
        Assert.Equal("Spare", card.FrameData[1].FrameState);
        Assert.Equal(20, card.FrameData[0].Score);
        Assert.Equal(34, card.FrameData[1].Score);
        // The 4 was the first ball of frame 2, and BaseCurrentSet reads 1 after it, as it does
        // after the 6 in the tenth frame below.
        Assert.Equal(1, card.BaseCurrentSet);
        Assert.Equal(2, card.NonOpenFrameStreak);
    }

    [Fact]
    public void APerfectGameIs300AndTheTenthFramePassesTheTurnOnlyAfterItsThirdBall()
    {
        // Twelve strikes are nine frames plus three tenth-frame balls. The first nine IncFrame
        // calls return true, the tenth frame's first two return false and its third returns true.
        // At 30 per frame the total is 300.
        var (card, answers, turns) = Bowl(Enumerable.Repeat(10, 12).ToArray());
        Assert.All(answers, a => Assert.Equal("Strike", a));
        Assert.Equal(300, card.GetCurrentScore());
        Assert.True(turns.Take(9).All(t => t));
        Assert.False(turns[9] || turns[10]);
        Assert.True(turns[11]);
        // Frame 9 takes its bonus from balls 10 and 11, the tenth frame's extra balls, and
        // StrikeStreak counts all 12 balls rather than 10 frames.
        Assert.Equal(new[] { 9, 10, 11 }, card.FrameData[9].ScoreIndex);
        Assert.Equal("Strike", card.FrameData[9].FrameAward);
        Assert.Equal(12, card.StrikeStreak);
    }

    [Fact]
    public void TheTenthFrameEndsAfterTwoOpenBallsAndGivesAThirdAfterASpareOrStrike()
    {
        // Eighteen zeros close nine frames, so every ball after them falls in the tenth.
        var nine = Enumerable.Repeat(0, 18);
        var (card, answers, _) = Bowl(nine.Concat(new[] { 3, 4 }).ToArray());
        Assert.Equal("Continue", answers[19]);
        Assert.True(card.IsPlayerGameOver());
        (card, answers, _) = Bowl(nine.Concat(new[] { 3, 7 }).ToArray());
        Assert.Equal("Spare", answers[19]);
        Assert.False(card.IsPlayerGameOver());
        // The bonus ball after a tenth-frame spare is bowled without IncFrame. It answers Continue
        // and ends the game with 3 + 7 + 5 = 15.
        Assert.Equal("Continue", card.SetScore(5));
        Assert.True(card.IsPlayerGameOver());
        Assert.Equal(15, card.GetCurrentScore());
        (card, _, _) = Bowl(nine.Concat(new[] { 10 }).ToArray());
        // After a tenth-frame strike BaseCurrentSet stays 0 and the 6 moves it to 1. The 4 then
        // answers Spare, and IncFrame passes the turn with 10 + 6 + 4 = 20.
        Assert.Equal(0, card.BaseCurrentSet);
        Assert.Equal("Continue", card.SetScore(6));
        Assert.Equal(1, card.BaseCurrentSet);
        Assert.Equal("Spare", card.SetScore(4));
        Assert.True(card.IncFrame());
        Assert.Equal(20, card.GetCurrentScore());
    }

    [Fact]
    public void StreaksCountDoublesAndTurkeysAndResetOnAnyOtherBall()
    {
        var (card, _, _) = Bowl(10, 10);
        Assert.Equal(2, card.StrikeStreak);
        card.SetScore(10); card.IncFrame();
        Assert.Equal(3, card.StrikeStreak);
        // The 9 ends the strike run, and no IncFrame follows it because the answer is Continue.
        // The 0 then leaves an open frame, which clears NonOpenFrameStreak and starts
        // OpenFrameStreak at 1.
        card.SetScore(9);
        Assert.Equal(0, card.StrikeStreak);
        card.SetScore(0);
        Assert.Equal(0, card.NonOpenFrameStreak);
        Assert.Equal(1, card.OpenFrameStreak);
    }
}
