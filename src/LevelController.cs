/*
 * Runs one bowling game in a Unity scene. It keeps a string state machine: each new state's name
 * is broadcast to this object and its children, so methods named after states (Strike, Spare,
 * Continue, FrameOver, GameOver and others) act as the handlers. Init loads the level settings and
 * one PlayerCard per player, then hands control to the intro camera, which calls
 * ResetPlayerHelper. Update waits on timers armed by determineScore or CamReachedEnd, reads the
 * knocked-down pins from PinSetup and asks the current card for a frame state. It then sets that
 * as the new state, and the handler scores golden pins, redraws the card, advances the frame and
 * starts a replay that ends in ScoreCardTransition and ResetFrameHelper. CurrentPlayer,
 * LastPlayer, the knockdown counts, the spin total and ScoreCardLastText are shared by these
 * steps, so their order matters; lasting counters go through PlayerPrefs.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Ball object whose children receive the TurnOffParticles and ResetParticles broadcasts around
    /// scoring and replays.
    /// </summary>
    public GameObject PlayerBall;
    /// <summary>
    /// Player whose BowlingBall is read for replay recordings and destroyed at every reset and
    /// score-card transition.
    /// </summary>
    public PlayerController Player;
    public Vector3 StartCameraPosition;
    /// <summary>
    /// Replaced in Init by the component found on the scene object named "PinSetup", which is then
    /// parented under this object.
    /// </summary>
    public PinController PinSetup;
    /// <summary>
    /// Copied from the scene's LevelSettings in SetLevelSettings.
    /// </summary>
    public Cubemap UserMap;
    /// <summary>
    /// Copied from LevelSettings; when set, changeCubemaps broadcasts it as the argument of
    /// changeTexture.
    /// </summary>
    public Texture2D SphereMap;
    private int OpenFeintID;
    /// <summary>
    /// Taken from LevelSettings and passed with the winner's score to HighScoresMgr.SubmitScore.
    /// </summary>
    private string GameCenterID;
    public UIBtnChangePanel[] PowerUpButtons;
    private Vector3 PlayerEyePosition;
    private int frameCnt;
    /// <summary>
    /// Name of the active state; empty until the first setState, and compared by value throughout
    /// Update and the helpers.
    /// </summary>
    private string curState = string.Empty;
    /// <summary>
    /// State that was active before the last change, kept for getPrevState.
    /// </summary>
    private string prevState = string.Empty;
    /// <summary>
    /// Set by determineScore; while true, Update reads the pins once four seconds have passed, then
    /// clears it. The handlers also clear it so a finished roll is not scored twice.
    /// </summary>
    private bool detectPinsOnUpdate;
    private int pinCount;
    /// <summary>
    /// Game time at which determineScore armed the pin-reading timer.
    /// </summary>
    private float timeComplete;
    /// <summary>
    /// One card per player, indexed by zero-based player number; created in InitPlayerHashData.
    /// </summary>
    private PlayerCard[] PlayerData;
    /// <summary>
    /// Zero-based index of the bowler; the "CurrentPlayer" preference and the "Player&lt;n&gt;..."
    /// keys use this value plus one.
    /// </summary>
    private int CurrentPlayer;
    private int PrevPlayer;
    private int PlayerCount;
    /// <summary>
    /// Time scale used for normal play, so the game runs at twice real speed; replays drop to 1 and
    /// are restored to this value afterwards.
    /// </summary>
    private float DefaultTimeScale = 2f;
    private bool IsGamePaused;
    /// <summary>
    /// State at the moment of pausing, read by UnPauseGame to decide which panel to bring back.
    /// </summary>
    public string PausedState = string.Empty;
    public UIPanelManager PanelMgr;
    public UIPanelManager OptionsPanelMgr;
    public PowerBallMgr PowerUpMgr;
    public SpriteText SplitType;
    public SpriteText EndGameScore;
    public SpriteText EndGameGPins;
    public SpriteText EndGameStrikes;
    public SpriteText EndGameSpares;
    public DynamicFontSizeSpriteText EndGameName;
    public GameObject DisplayBallParent;
    /// <summary>
    /// Game time at which the camera reached its end; -1 means no camera timer is armed.
    /// </summary>
    private float camTimeComplete = -1f;
    public GameObject ScorePanel;
    /// <summary>
    /// Player whose golden-pin count-up is animated on the score card. It is set in
    /// ResetFrameHelper after SwitchPlayer has run, so it names the bowler of the frame now being
    /// played.
    /// </summary>
    private int LastPlayer;
    private SpriteText[] ScoreFrames;
    private SpriteText[] Scores;
    private GameObject GameOverPanel;
    public Vector3 DefaultGravity;
    public DynamicFontSizeSpriteText PinIndicatorName;
    /// <summary>
    /// Total pins knocked down by the last roll, used to choose the commentary message.
    /// </summary>
    public int LastPinKnockdownCount;
    public int LastSetPinKnockdownCount;
    /// <summary>
    /// Golden pins for the last roll: first the raw pin count in Update, then the weighted value
    /// from ScoreGoldenPins, then the spin-multiplied value from ScoreSpinGP.
    /// </summary>
    public int LastGPinKnockdownCount;
    /// <summary>
    /// Set by SPLIT and SPLIT710 after a first roll leaves a split; makes the next Spare count as a
    /// split pick-up.
    /// </summary>
    private bool IsSplit;
    /// <summary>
    /// Label of the last split, such as "7-10 Split", used by the split achievements.
    /// </summary>
    public string SplitName = string.Empty;
    /// <summary>
    /// Mark most recently written by UpdateDisplayCard; it is scaled in from zero and then settled
    /// by OnPunchScaleComplete, which clears it.
    /// </summary>
    private SpriteText ScoreCardLastText;
    public SpriteText GPTotalText;
    /// <summary>
    /// Golden pins already counted up in the score-card animation, from 1 to
    /// LastGPinKnockdownCount.
    /// </summary>
    private int GPCountDist;
    private int GPCount;
    /// <summary>
    /// Weight applied to spin added in UpdateSpinFactor; the reset helpers set it to zero, so spin
    /// only builds up after something else raises it.
    /// </summary>
    public float GPSpinFactor;
    /// <summary>
    /// Accumulated spin, clamped to the range 0 to 3000; 1500 and 3000 are the thresholds for the
    /// 2x and 3x golden-pin multipliers.
    /// </summary>
    private float GPSpinTotal;
    public GameObject GPSpinBar;
    public GameObject[] EndScoreCards;
    /// <summary>
    /// Latched by CheckPlayerGameOver once every card reports game over; after that Update no
    /// longer scores rolls.
    /// </summary>
    private bool IsGameOver;
    private CamController Replay1Mgr;
    private CamController Replay2Mgr;
    private CamController IntroMgr;
    private CamController EndgameMgr;
    private CamController TransitionMgr;
    public BallSelection BallSelectionMgr;
    public GameObject MenuBgk;
    /// <summary>
    /// Recording index from which the replays start, captured by SetCurrentRecordingPos.
    /// </summary>
    public int StartReplayFrame;
    /// <summary>
    /// Replay length derived from the ball's recording position; it scales the camera durations and
    /// the delays before Replay2 and the score card.
    /// </summary>
    private int ReplayFrames;
    public SpriteText GoldpinTotal;
    public SpriteText EndTotalGoldPinsInfoText;
    public SpriteText EndPromptInfo;
    public GameObject SpinMeterParticle;
    public ParticleEmitter SpinMeterParticleBar;
    public ParticleEmitter SpinMeterParticleBar2;
    /// <summary>
    /// Set once per roll when the spin bar reaches half full, so the 2x pop and particle burst play
    /// only once.
    /// </summary>
    public bool PlayerReachedBar1;
    /// <summary>
    /// Set once per roll when the spin bar is full, guarding the 3x pop.
    /// </summary>
    public bool PlayerReachedBar2;
    public SpriteText PlayerFrameText;
    public SpriteText GPFrameText;
    public SpriteText GPMultiText;
    public GameObject SpinBar;
    public GameObject SpinBase;
    public GameObject SpinPlate;
    public GameObject SpinMeter;
    public Color SpinMeterStartColor;
    public Color SpinMeterEndColor;
    public GameObject SpinPanel;
    public Achievements AchievementMgr;
    public High_Scores HighScoresMgr;
    /// <summary>
    /// Reward object currently shown; HideRewardText and HideSplitText deactivate it.
    /// </summary>
    private GameObject CurrentReward;
    public GameObject[] StrikeRewards;
    public GameObject[] SpareRewards;
    public GameObject[] SplitRewards;
    public GameObject[] TurkeyRewards;
    public Material RewardMaterial;
    public Texture DefaultRewardTexture;
    public GameObject GPBtn;
    /// <summary>
    /// Set by Strike and Spare so ScoreCardTransition hides every pin instead of only the fallen
    /// ones.
    /// </summary>
    private bool HidePins;
    public playState Rolling_SND;
    public GameObject HighLightButton;
    /// <summary>
    /// Buttons the highlight can jump to; HLBtn1 to HLBtn4 need at least as many entries as the
    /// button they target.
    /// </summary>
    public GameObject[] OptionsButtons;

    /// <summary>
    /// Puts the highlight on the first options button, then offsets it by 10 on z so it does not
    /// sit at the button's exact depth.
    /// </summary>
    public virtual void HLBtn1()
    {
        HighLightButton.transform.position = OptionsButtons[0].transform.position;
        Vector3 position = HighLightButton.transform.position;
        position.z += 10f;
        HighLightButton.transform.position = position;
    }

    /// <summary>
    /// Same as HLBtn1 for the second button.
    /// </summary>
    public virtual void HLBtn2()
    {
        HighLightButton.transform.position = OptionsButtons[1].transform.position;
        Vector3 position = HighLightButton.transform.position;
        position.z += 10f;
        HighLightButton.transform.position = position;
    }

    /// <summary>
    /// Same as HLBtn1 for the third button.
    /// </summary>
    public virtual void HLBtn3()
    {
        HighLightButton.transform.position = OptionsButtons[2].transform.position;
        Vector3 position = HighLightButton.transform.position;
        position.z += 10f;
        HighLightButton.transform.position = position;
    }

    /// <summary>
    /// Same as HLBtn1 for the fourth button.
    /// </summary>
    public virtual void HLBtn4()
    {
        HighLightButton.transform.position = OptionsButtons[3].transform.position;
        Vector3 position = HighLightButton.transform.position;
        position.z += 10f;
        HighLightButton.transform.position = position;
    }

    /// <summary>
    /// Time.timeScale and Physics.gravity are global, so they are put back to the values this scene
    /// started from; otherwise the speed-up or a changed gravity would carry into the next scene.
    /// Stopping every tween keeps callbacks from reaching destroyed objects.
    /// </summary>
    public virtual void OnDestroy()
    {
        setState("CleanUp");
        IsGamePaused = false;
        iTween.Stop();
        Time.timeScale = DefaultTimeScale;
        Physics.gravity = DefaultGravity;
    }

    /// <summary>
    /// Opens the ball-selection menu over the game. The state is saved first so UnPauseGame can
    /// restore the matching panel.
    /// </summary>
    public virtual void PauseGame()
    {
        Debug.Log("Pause Game");
        IsGamePaused = true;
        PausedState = getState();
        MenuBgk.SetActiveRecursively(true);
        MoveMeterOut();
        // Spendable golden pins are purchased plus earned minus spent, e.g. 1500 + 2000 - 300 =
        // 3200.
        int pinTotal = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
        // The regex puts a comma after every digit that is followed by a multiple of three digits
        // up to the end, so 3200 shows as "3,200" and 1234567 as "1,234,567".
        GoldpinTotal.Text = Regex.Replace(RuntimeServices.op_Addition(pinTotal, string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,");
        OptionsPanelMgr.BringInImmediate("BallSelect_Panel");
        BallSelectionMgr.SetPanel();
        Message("Pause");
    }

    /// <summary>
    /// Like PauseGame, but opens the options panel on its power-up page and refreshes the power-up
    /// counters instead of the ball list.
    /// </summary>
    public virtual void PowerUpPause()
    {
        Debug.Log("Pause Game");
        IsGamePaused = true;
        PausedState = getState();
        MenuBgk.SetActiveRecursively(true);
        MoveMeterOut();
        int pinTotal = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
        GoldpinTotal.Text = Regex.Replace(RuntimeServices.op_Addition(pinTotal, string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,");
        PanelMgr.BringInImmediate("Options_Panel");
        OptionsPanelMgr.BringInImmediate("PowerUp_Panel");
        PowerUpMgr.SetCounters();
        Message("Pause");
    }

    /// <summary>
    /// Applies the ball chosen in the selection panel before play resumes.
    /// </summary>
    public virtual void SelectUnPause()
    {
        BallSelectionMgr.SelectBall();
        UnPauseGame();
    }

    /// <summary>
    /// Resumes play at DefaultTimeScale whatever the time scale was before, and slides the spin
    /// meter panel back in.
    /// </summary>
    public virtual void UnPauseGame()
    {
        Debug.Log("UnPause Game");
        IsGamePaused = false;
        Time.timeScale = DefaultTimeScale;
        Message("UnPause");
        MoveMeterIn();
        MenuBgk.SetActiveRecursively(false);
        // The aiming controls on Left_Panel come back only if the pause happened while the player
        // was still setting up a throw; in any other state the panels are dismissed.
        if (PausedState == "Hold" || PausedState == "Moving" || PausedState == "Aiming" || PausedState == "Charging")
        {
            PanelMgr.BringIn("Left_Panel");
        }
        else
        {
            PanelMgr.Dismiss();
        }
    }

    public virtual bool GetIsGamePaused()
    {
        return IsGamePaused;
    }

    /// <summary>
    /// Prints the current player's card to the console. Each frame's ScoreIndex lists positions in
    /// card.Sets, which holds the pins of each roll.
    /// </summary>
    public virtual void PrintPlayerCard()
    {
        PlayerCard card = PlayerData[CurrentPlayer];
        string text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player Card : ", card.PlayerName), " ----------------------------- \n ");
        int index = 0;
        Frame frame = null;
        for (int i = 0; i <= card.CurrentFrame; i++)
        {
            frame = card.FrameData[i];
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n  Frame ", i + 1), " ------ \n"));
            // Frames with no rolls print only their score.
            if (frame.ScoreIndex.Count > 0)
            {
                int setIndex = frame.ScoreIndex[0];
                if (frame.LastFrame)
                {
                    text = RuntimeServices.op_Addition(text, "         ");
                    index = 0;
                    while (index < frame.ScoreIndex.Count)
                    {
                        setIndex = frame.ScoreIndex[index];
                        // Indices past the end of Sets are rolls not yet thrown and are skipped;
                        // e.g. ScoreIndex [0,1,2] with Sets [7,3] prints "7 3" only.
                        if (setIndex < card.Sets.Count)
                        {
                            if (card.Sets[setIndex] == 10)
                            {
                                text = RuntimeServices.op_Addition(text, "   X");
                            }
                            else
                            {
                                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("   ", card.Sets[setIndex]));
                            }
                        }
                        index++;
                    }
                    text = RuntimeServices.op_Addition(text, " \n");
                }
                else
                {
                    text = RuntimeServices.op_Addition(text, "         ");
                    // Outside the last frame a first-roll 10 prints a single X; otherwise every
                    // thrown roll is printed as a number.
                    if (setIndex < card.Sets.Count && card.Sets[setIndex] == 10)
                    {
                        text = RuntimeServices.op_Addition(text, "X");
                    }
                    else
                    {
                        index = 0;
                        while (index < frame.ScoreIndex.Count)
                        {
                            setIndex = frame.ScoreIndex[index];
                            if (setIndex < card.Sets.Count)
                            {
                                text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition("   ", card.Sets[setIndex]));
                            }
                            index++;
                        }
                    }
                    text = RuntimeServices.op_Addition(text, " \n");
                }
                text = RuntimeServices.op_Addition(text, " \n");
            }
            text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(" ", frame.Score), " \n"));
        }
        print(RuntimeServices.op_Addition(text, "\n\n"));
    }

    /// <summary>
    /// Rewrites the current player's card sprites from the card data. CardFrame[0] holds the
    /// running score, [1] and [2] the roll marks, and [3] the third roll of the last frame; the
    /// last mark written is kept in ScoreCardLastText and animated at the end.
    /// </summary>
    public virtual void UpdateDisplayCard()
    {
        PlayerCard card = PlayerData[CurrentPlayer];
        int index = 0;
        Frame frame = null;
        int firstSet = 0;
        SpriteText spriteText = ((SpriteText)ScorePanel.transform.Find("ScoreCardName").GetComponent("SpriteText"));
        // The name is read from the "Player<n>Name" preference, where n is the one-based player
        // number.
        spriteText.Text = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", CurrentPlayer + 1), "Name"));
        // After game over the final golden-pin total is shown; during play the value from before
        // this frame is shown, so CountTotalGPCount can count up from it.
        if (getState() == "GameOver")
        {
            GPTotalText.Text = RuntimeServices.op_Addition(PlayerData[CurrentPlayer].GoldenPins, string.Empty);
        }
        else
        {
            GPTotalText.Text = RuntimeServices.op_Addition(PlayerData[CurrentPlayer].PrevGoldenPins, string.Empty);
        }
        // Only frames up to CurrentFrame are drawn; later frames keep whatever SetScoreCardSprites
        // cleared them to.
        for (int i = 0; i <= card.CurrentFrame; i++)
        {
            frame = card.FrameData[i];
            firstSet = 0;
            if (frame.ScoreIndex.Count > 0)
            {
                int setIndex = frame.ScoreIndex[0];
                // Scales are reset first because an earlier pop animation may have left a mark at
                // zero or in mid-tween.
                frame.CardFrame[1].transform.localScale = new Vector3(1f, 1f, 1f);
                frame.CardFrame[2].transform.localScale = new Vector3(1f, 1f, 1f);
                // In the last frame all three marks are cleared and rebuilt from each roll in
                // turn.
                if (frame.LastFrame)
                {
                    frame.CardFrame[1].Text = string.Empty;
                    frame.CardFrame[2].Text = string.Empty;
                    frame.CardFrame[3].Text = string.Empty;
                    frame.CardFrame[3].transform.localScale = new Vector3(1f, 1f, 1f);
                    index = 0;
                    while (index < frame.ScoreIndex.Count)
                    {
                        setIndex = frame.ScoreIndex[index];
                        if (index == 0)
                        {
                            // The first roll is kept in firstSet so the second roll can be tested
                            // for a spare.
                            firstSet = card.Sets[setIndex];
                            if (card.Sets[setIndex] == 10)
                            {
                                frame.CardFrame[1].Text = "X";
                            }
                            else
                            {
                                if (card.Sets[setIndex] == 0)
                                {
                                    frame.CardFrame[1].Text = "-";
                                }
                                else
                                {
                                    frame.CardFrame[1].Text = RuntimeServices.op_Addition(card.Sets[setIndex], string.Empty);
                                }
                            }
                            ScoreCardLastText = frame.CardFrame[1];
                        }
                        else
                        {
                            if (index == 1)
                            {
                                // A second roll is a spare only if the two rolls make ten and the
                                // frame did not open with a strike. E.g. 4 then 6 shows "/", but
                                // 10 then 0 makes ten with FrameAward "Strike" and falls through
                                // to "-".
                                if (firstSet + card.Sets[setIndex] == 10 && frame.FrameAward != "Strike")
                                {
                                    frame.CardFrame[2].Text = "/";
                                }
                                else
                                {
                                    if (card.Sets[setIndex] == 10)
                                    {
                                        frame.CardFrame[2].Text = "X";
                                    }
                                    else
                                    {
                                        if (card.Sets[setIndex] == 0)
                                        {
                                            frame.CardFrame[2].Text = "-";
                                        }
                                        else
                                        {
                                            if (firstSet + card.Sets[setIndex] == 10 && frame.FrameAward != "Strike")
                                            {
                                                frame.CardFrame[2].Text = "/";
                                            }
                                            else
                                            {
                                                if (card.Sets[setIndex] == 10)
                                                {
                                                    frame.CardFrame[2].Text = "X";
                                                }
                                                else
                                                {
                                                    if (card.Sets[setIndex] == 0)
                                                    {
                                                        frame.CardFrame[2].Text = "-";
                                                    }
                                                    else
                                                    {
                                                        frame.CardFrame[2].Text = RuntimeServices.op_Addition(card.Sets[setIndex], string.Empty);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                ScoreCardLastText = frame.CardFrame[2];
                            }
                            else
                            {
                                if (index == 2)
                                {
                                    // The third roll of the last frame is shown as X, "-" for
                                    // zero, or its count; no spare mark is used here.
                                    if (card.Sets[setIndex] == 10)
                                    {
                                        frame.CardFrame[3].Text = "X";
                                        ScoreCardLastText = frame.CardFrame[3];
                                    }
                                    else
                                    {
                                        if (card.Sets[setIndex] == 0)
                                        {
                                            frame.CardFrame[3].Text = "-";
                                            ScoreCardLastText = frame.CardFrame[3];
                                        }
                                        else
                                        {
                                            frame.CardFrame[3].Text = RuntimeServices.op_Addition(card.Sets[setIndex], string.Empty);
                                            ScoreCardLastText = frame.CardFrame[3];
                                        }
                                    }
                                }
                            }
                        }
                        index++;
                    }
                    // The last frame always shows its score, even before all rolls are in.
                    frame.CardFrame[0].Text = RuntimeServices.op_Addition(frame.Score, string.Empty);
                }
                else
                {
                    // A strike in a normal frame puts X in the second box and leaves the first
                    // blank.
                    if (setIndex < card.Sets.Count && card.Sets[setIndex] == 10)
                    {
                        frame.CardFrame[1].Text = string.Empty;
                        frame.CardFrame[2].Text = "X";
                        ScoreCardLastText = frame.CardFrame[2];
                    }
                    else
                    {
                        index = 0;
                        while (index < frame.ScoreIndex.Count)
                        {
                            setIndex = frame.ScoreIndex[index];
                            if (setIndex < card.Sets.Count)
                            {
                                if (index == 0)
                                {
                                    firstSet = card.Sets[setIndex];
                                    if (firstSet == 0)
                                    {
                                        frame.CardFrame[1].Text = "-";
                                    }
                                    else
                                    {
                                        frame.CardFrame[1].Text = RuntimeServices.op_Addition(firstSet, string.Empty);
                                    }
                                    ScoreCardLastText = frame.CardFrame[1];
                                }
                                else
                                {
                                    if (index == 1)
                                    {
                                        // On a spare the first box is written again along with
                                        // "/", e.g. 3 then 7 shows "3" and "/".
                                        if (card.Sets[setIndex] + firstSet == 10)
                                        {
                                            if (firstSet == 0)
                                            {
                                                frame.CardFrame[1].Text = "-";
                                            }
                                            else
                                            {
                                                frame.CardFrame[1].Text = RuntimeServices.op_Addition(firstSet, string.Empty);
                                            }
                                            frame.CardFrame[2].Text = "/";
                                            ScoreCardLastText = frame.CardFrame[2];
                                        }
                                        else
                                        {
                                            if (card.Sets[setIndex] == 0)
                                            {
                                                frame.CardFrame[2].Text = "-";
                                                ScoreCardLastText = frame.CardFrame[2];
                                            }
                                            else
                                            {
                                                frame.CardFrame[2].Text = RuntimeServices.op_Addition(card.Sets[setIndex], string.Empty);
                                                ScoreCardLastText = frame.CardFrame[2];
                                            }
                                        }
                                    }
                                }
                            }
                            index++;
                        }
                    }
                    // Strike and spare totals stay blank until the frame's third scoring roll
                    // exists in Sets, because their score depends on the bonus rolls; open frames
                    // show a score as soon as they have a roll.
                    if (frame.FrameState == "Strike")
                    {
                        if (frame.ScoreIndex.Count >= 3 && frame.ScoreIndex[2] < card.Sets.Count)
                        {
                            frame.CardFrame[0].Text = RuntimeServices.op_Addition(frame.Score, string.Empty);
                        }
                        else
                        {
                            frame.CardFrame[0].Text = string.Empty;
                        }
                    }
                    else
                    {
                        if (frame.FrameState == "Spare")
                        {
                            if (frame.ScoreIndex.Count >= 3 && frame.ScoreIndex[2] < card.Sets.Count)
                            {
                                frame.CardFrame[0].Text = RuntimeServices.op_Addition(frame.Score, string.Empty);
                            }
                            else
                            {
                                frame.CardFrame[0].Text = string.Empty;
                            }
                        }
                        else
                        {
                            if (frame.ScoreIndex.Count != 0)
                            {
                                frame.CardFrame[0].Text = RuntimeServices.op_Addition(frame.Score, string.Empty);
                            }
                        }
                    }
                }
            }
            // Restores x and y to 1 on each frame's last mark; z is left as it was.
            if (ScoreCardLastText)
            {
                Vector3 scale = ScoreCardLastText.transform.localScale;
                scale.x = 1f;
                scale.y = 1f;
                ScoreCardLastText.transform.localScale = scale;
            }
        }
        // On the game-over card the marks are not animated. During play the last mark grows from
        // zero after a delay of 2 and then settles to 1 in OnPunchScaleComplete; the peak size
        // depends on the mark: X 3, "/" 2.5, "-" 2 and digits 1.5.
        if (ScoreCardLastText && getState() != "GameOver")
        {
            if (ScoreCardLastText.Text == "X")
            {
                ScoreCardLastText.transform.localScale = new Vector3(0f, 0f, 0f);
                iTween.ScaleTo(ScoreCardLastText.gameObject, new Hashtable
                {
                    {
                        "scale",
                        new Vector3(3f, 3f, 3f)
                    },
                    {
                        "delay",
                        2
                    },
                    {
                        "time",
                        0.25f
                    },
                    {
                        "easetype",
                        "linear"
                    },
                    {
                        "oncomplete",
                        "OnPunchScaleComplete"
                    },
                    {
                        "oncompletetarget",
                        gameObject
                    }
                });
            }
            else
            {
                if (ScoreCardLastText.Text == "/")
                {
                    ScoreCardLastText.transform.localScale = new Vector3(0f, 0f, 0f);
                    iTween.ScaleTo(ScoreCardLastText.gameObject, new Hashtable
                    {
                        {
                            "scale",
                            new Vector3(2.5f, 2.5f, 2.5f)
                        },
                        {
                            "delay",
                            2
                        },
                        {
                            "time",
                            0.25f
                        },
                        {
                            "easetype",
                            "linear"
                        },
                        {
                            "oncomplete",
                            "OnPunchScaleComplete"
                        },
                        {
                            "oncompletetarget",
                            gameObject
                        }
                    });
                }
                else
                {
                    if (ScoreCardLastText.Text == "-")
                    {
                        ScoreCardLastText.transform.localScale = new Vector3(0f, 0f, 0f);
                        iTween.ScaleTo(ScoreCardLastText.gameObject, new Hashtable
                        {
                            {
                                "scale",
                                new Vector3(2f, 2f, 2f)
                            },
                            {
                                "delay",
                                2
                            },
                            {
                                "time",
                                0.25f
                            },
                            {
                                "easetype",
                                "linear"
                            },
                            {
                                "oncomplete",
                                "OnPunchScaleComplete"
                            },
                            {
                                "oncompletetarget",
                                gameObject
                            }
                        });
                    }
                    else
                    {
                        ScoreCardLastText.transform.localScale = new Vector3(0f, 0f, 0f);
                        iTween.ScaleTo(ScoreCardLastText.gameObject, new Hashtable
                        {
                            {
                                "scale",
                                new Vector3(1.5f, 1.5f, 1.5f)
                            },
                            {
                                "delay",
                                2
                            },
                            {
                                "time",
                                0.25f
                            },
                            {
                                "easetype",
                                "linear"
                            },
                            {
                                "oncomplete",
                                "OnPunchScaleComplete"
                            },
                            {
                                "oncompletetarget",
                                gameObject
                            }
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts the golden-pin count-up on the score card 1.5 seconds after it appears; nothing
    /// happens if the last roll earned none or the game is over.
    /// </summary>
    public virtual void ShowScoreCardGoldenPins()
    {
        if (LastGPinKnockdownCount == 0 || getState() == "GameOver")
            return;
        Invoke("StartTotalGPCount", 1.5f);
    }

    /// <summary>
    /// Restarts the count from zero before the first tick.
    /// </summary>
    public virtual void StartTotalGPCount()
    {
        GPCount = 0;
        CountTotalGPCount();
    }

    /// <summary>
    /// Each call adds one golden pin to the shown total and removes one from the frame figure, then
    /// schedules itself again. Ticks speed up as the count grows: 0.1 s up to 10, 0.08 up to 40,
    /// 0.06 up to 70, 0.04 up to 100, then 0.02. It uses LastPlayer because SwitchPlayer may
    /// already have moved CurrentPlayer on.
    /// </summary>
    public virtual void CountTotalGPCount()
    {
        GPCount++;
        // The last tick shows the card's final GoldenPins and zero for the frame, then punches
        // both texts. E.g. with 3 pins, ticks 1 and 2 show Prev+1 and Prev+2, and tick 3 shows the
        // total; with 1 pin the first tick already ends it.
        if (GPCount >= LastGPinKnockdownCount)
        {
            GPTotalText.Text = RuntimeServices.op_Addition(PlayerData[LastPlayer].GoldenPins, string.Empty);
            GPFrameText.Text = "0";
            iTween.PunchScale(GPTotalText.gameObject, (new Hashtable
            {
                {
                    "amount",
                    new Vector3(1.5f, 1.5f, 1.5f)
                },
                {
                    "time",
                    0.5f
                }
            }));
            iTween.PunchScale(GPFrameText.gameObject, (new Hashtable
            {
                {
                    "amount",
                    new Vector3(0.8f, 0.8f, 0.8f)
                },
                {
                    "time",
                    0.5f
                }
            }));
        }
        else
        {
            GPTotalText.Text = RuntimeServices.op_Addition(PlayerData[LastPlayer].PrevGoldenPins + GPCount, string.Empty);
            GPFrameText.Text = RuntimeServices.op_Addition(LastGPinKnockdownCount - GPCount, string.Empty);
            if (GPCount <= 10)
            {
                Invoke("CountTotalGPCount", 0.1f);
            }
            else
            {
                if (GPCount <= 40)
                {
                    Invoke("CountTotalGPCount", 0.08f);
                }
                else
                {
                    if (GPCount <= 70)
                    {
                        Invoke("CountTotalGPCount", 0.06f);
                    }
                    else
                    {
                        if (GPCount <= 100)
                        {
                            Invoke("CountTotalGPCount", 0.04f);
                        }
                        else
                        {
                            Invoke("CountTotalGPCount", 0.02f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called by the score-card pop tween; eases the mark back to normal size and clears
    /// ScoreCardLastText so the resets no longer touch it.
    /// </summary>
    public virtual void OnPunchScaleComplete()
    {
        if (ScoreCardLastText)
        {
            iTween.ScaleTo(ScoreCardLastText.gameObject, (new Hashtable
            {
                {
                    "scale",
                    new Vector3(1f, 1f, 1f)
                },
                {
                    "time",
                    0.5f
                },
                {
                    "easetype",
                    "elastic"
                }
            }));
            ScoreCardLastText = null;
        }
    }

    /// <summary>
    /// Counts tips shown to the current player; the count is kept on the card.
    /// </summary>
    public virtual void IncreaseTipCounter()
    {
        PlayerData[CurrentPlayer].TipNum++;
    }

    public virtual int GetTipNumber()
    {
        return PlayerData[CurrentPlayer].TipNum;
    }

    /// <summary>
    /// Submits only the top-ranked player's score, both to the score achievements and to the
    /// high-score table under this level's GameCenterID.
    /// </summary>
    public virtual void SubmitHighScore()
    {
        int[] ranking = BringInRank();
        int winner = ranking[0];
        PlayerCard card = PlayerData[winner];
        int score = card.GetCurrentScore();
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Submitting Score : ", score), " to ID "), GameCenterID));
        AchievementMgr.GameScoreAchievement(score);
        HighScoresMgr.SubmitScore(score, GameCenterID);
    }

    public virtual int GetCurPlayerStrikeStreak()
    {
        PlayerCard card = PlayerData[CurrentPlayer];
        Debug.Log(RuntimeServices.op_Addition("Strike Streak: ", card.StrikeStreak));
        return card.StrikeStreak;
    }

    /// <summary>
    /// Creates one card per player. Object names and preference keys are one-based
    /// ("Player1_Scorecard", "Player1Name"), and each card's frame sprites are first bound to the
    /// shared in-game Score_Panel.
    /// </summary>
    public virtual void InitPlayerHashData(int NumPlayers)
    {
        Debug.Log(RuntimeServices.op_Addition("Init Player Hash Data :", NumPlayers));
        PlayerCount = NumPlayers;
        PlayerData = new PlayerCard[NumPlayers];
        GameOverPanel = GameObject.Find("GameOver_Panel");
        for (int i = 0; i < NumPlayers; i++)
        {
            PlayerData[i] = new PlayerCard();
            PlayerData[i].PlayerPos = i;
            PlayerData[i].FinalScoreCard = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", i + 1), "_Scorecard"));
            PlayerData[i].PlayerName = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", i + 1), "Name"));
            SetScoreCardSprites(PlayerData[i], "Score_Panel", i + 1);
        }
    }

    /// <summary>
    /// Slides the winner's end card in from x -600 to 0 and plays the end-of-game comment for the
    /// winner. EndScoreCards is indexed by player number, not by rank.
    /// </summary>
    public virtual void BringInWinningCard()
    {
        int rank = 0;
        int[] ranking = BringInRank();
        CallEndGameCom(ranking[0]);
        int player = ranking[rank];
        GameObject scoreCard = EndScoreCards[player];
        scoreCard.SetActiveRecursively(true);
        Vector3 position = scoreCard.transform.localPosition;
        position.z = 0f;
        position.y = 160f;
        position.x = -600f;
        scoreCard.transform.localPosition = position;
        iTween.MoveTo(scoreCard, new Hashtable
        {
            {
                "x",
                0
            },
            {
                "islocal",
                true
            },
            {
                "delay",
                0.1f
            },
            {
                "time",
                1
            },
            {
                "easetype",
                "spring"
            }
        });
    }

    /// <summary>
    /// Slides in every player's end card in ranking order, each one 60 lower and 10 further along
    /// negative z than the one above and starting a second later. E.g. rank 2 sits at y 40 and z
    /// -20 and starts after 2 s.
    /// </summary>
    public virtual void BringInOtherCards()
    {
        int rank = 0;
        int[] ranking = BringInRank();
        CallEndGameCom(ranking[0]);
        rank = 0;
        while (rank < PlayerCount)
        {
            int player = ranking[rank];
            GameObject scoreCard = EndScoreCards[player];
            scoreCard.SetActiveRecursively(true);
            Vector3 position = scoreCard.transform.localPosition;
            position.z = rank * -10;
            position.y = 160 - rank * 60;
            position.x = -600f;
            scoreCard.transform.localPosition = position;
            iTween.MoveTo(scoreCard, new Hashtable
            {
                {
                    "x",
                    0
                },
                {
                    "islocal",
                    true
                },
                {
                    "delay",
                    1 * rank
                },
                {
                    "time",
                    1
                },
                {
                    "easetype",
                    "spring"
                }
            });
            rank++;
        }
    }

    /// <summary>
    /// Final bookkeeping for all players. CurrentPlayer is pointed at each player in turn because
    /// SetScoreCardSprites and UpdateDisplayCard both read it; afterwards it is left on the last
    /// player.
    /// </summary>
    public virtual void GameOverScoreCards()
    {
        int i = 0;
        while (i < PlayerCount)
        {
            CurrentPlayer = i;
            // Binds this player's frame sprites to their end-of-game card before it is drawn; the
            // state is already GameOver here, so the marks are drawn without the pop animation.
            SetGameOverCard(PlayerData[i], i + 1);
            UpdateDisplayCard();
            i++;
        }
        // The order does not matter for the sum; every player's golden pins are added to the
        // stored earned total.
        int[] ranking = BringInRank();
        int gamePins = 0;
        i = 0;
        int player;
        while (i < PlayerCount)
        {
            player = ranking[i];
            gamePins += PlayerData[player].GoldenPins;
            i++;
        }
        int earned = PlayerPrefs.GetInt("skPinsEarned");
        PlayerPrefs.SetInt("skPinsEarned", earned + gamePins);
        int pinTotal = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
        EndTotalGoldPinsInfoText.Text = RuntimeServices.op_Addition(Regex.Replace(RuntimeServices.op_Addition(gamePins, string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,"), " Golden Pins Earned");
        EndPromptInfo.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("You have ", Regex.Replace(RuntimeServices.op_Addition(pinTotal, string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,")), " golden pins to spend!");
        // With four players the earned-pins line is moved far off to y -5000.
        if (PlayerCount == 4)
        {
            Vector3 position = EndTotalGoldPinsInfoText.transform.position;
            position.y = -5000f;
            EndTotalGoldPinsInfoText.transform.position = position;
        }
        AchievementMgr.GoldPinsAchievement(gamePins);
        SubmitHighScore();
    }

    /// <summary>
    /// Plays an end comment for the given player's score: exactly 300 plays Perfect_SND (only if
    /// sound is on), 225 or more ENDGREAT, 150 or more ENDGOOD, 100 or more ENDOK, and anything
    /// lower ENDBAD.
    /// </summary>
    public virtual void CallEndGameCom(int iPlayer)
    {
        int currentScore = PlayerData[iPlayer].GetCurrentScore();
        if (currentScore == 300)
        {
            playSound("Perfect_SND");
            return;
        }
        if (currentScore >= 225)
        {
            Message("ENDGREAT");
            return;
        }
        if (currentScore >= 150)
        {
            Message("ENDGOOD");
            return;
        }
        if (currentScore >= 100)
        {
            Message("ENDOK");
            return;
        }
        Message("ENDBAD");
    }

    /// <summary>
    /// Returns player indices ordered by score, highest first; on equal scores the player with more
    /// golden pins comes first, and full ties keep the lower index first.
    /// </summary>
    public virtual int[] BringInRank()
    {
        int[] ranking = new int[PlayerCount];
        int i = 0;
        for (i = 0; i < PlayerCount; i++)
        {
            ranking[i] = i;
        }
        int[] result;
        if (PlayerCount == 1)
        {
            result = ranking;
        }
        else
        {
            int swap = 0;
            int otherScore = 0;
            int score = 0;
            // For each position i, every later entry is compared with the one now at i and swapped
            // in if better. E.g. scores [120, 180, 150]: i=0 swaps in player 1, giving [1,0,2];
            // i=1 swaps in player 2, giving [1,2,0].
            for (i = 0; i < PlayerCount - 1; i++)
            {
                for (int j = i; j < PlayerCount - 1; j++)
                {
                    otherScore = PlayerData[ranking[j + 1]].GetCurrentScore();
                    score = PlayerData[ranking[i]].GetCurrentScore();
                    if (otherScore > score || (otherScore == score && PlayerData[ranking[j + 1]].GoldenPins > PlayerData[ranking[i]].GoldenPins))
                    {
                        swap = ranking[i];
                        ranking[i] = ranking[j + 1];
                        ranking[j + 1] = swap;
                    }
                }
            }
            result = ranking;
        }
        return result;
    }

    /// <summary>
    /// Binds the card to the end-of-game card "Player&lt;pIndex&gt;_Scorecard"; pIndex is
    /// one-based.
    /// </summary>
    public virtual void SetGameOverCard(PlayerCard pc, int pIndex)
    {
        SetScoreCardSprites(pc, RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", pIndex), "_Scorecard"), pIndex);
    }

    /// <summary>
    /// For each of ten frames, binds ScoreFrame_N's text to CardFrame[0] and its Set_1, Set_2 and
    /// optional Set_3 children to slots 1 to 3, then clears them. A slot that already holds a live
    /// sprite is replaced in place; otherwise the sprite is appended, so slots are filled in index
    /// order. FrameData must hold at least ten frames.
    /// </summary>
    public virtual void SetScoreCardSprites(PlayerCard pc, string ScoreCardName, int PlayerIndex)
    {
        GameObject scoreCard = GameObject.Find(ScoreCardName);
        for (int i = 0; i < 10; i++)
        {
            GameObject scoreFrame = scoreCard.transform.Find(RuntimeServices.op_Addition("ScoreFrame_", i + 1)).gameObject;
            SpriteText spriteText = ((SpriteText)scoreFrame.GetComponent("SpriteText"));
            if (pc.FrameData[i].CardFrame.Count > 0 && pc.FrameData[i].CardFrame[0])
            {
                pc.FrameData[i].CardFrame[0] = spriteText;
            }
            else
            {
                pc.FrameData[i].CardFrame.Add(spriteText);
            }
            spriteText.Text = string.Empty;
            spriteText = ((SpriteText)scoreFrame.transform.Find("Set_1").GetComponent("SpriteText"));
            if (pc.FrameData[i].CardFrame.Count > 1 && pc.FrameData[i].CardFrame[1])
            {
                pc.FrameData[i].CardFrame[1] = spriteText;
            }
            else
            {
                pc.FrameData[i].CardFrame.Add(spriteText);
            }
            spriteText.Text = string.Empty;
            spriteText = ((SpriteText)scoreFrame.transform.Find("Set_2").GetComponent("SpriteText"));
            if (pc.FrameData[i].CardFrame.Count > 2 && pc.FrameData[i].CardFrame[2])
            {
                pc.FrameData[i].CardFrame[2] = spriteText;
            }
            else
            {
                pc.FrameData[i].CardFrame.Add(spriteText);
            }
            spriteText.Text = string.Empty;
            if (scoreFrame.transform.Find("Set_3"))
            {
                spriteText = ((SpriteText)scoreFrame.transform.Find("Set_3").GetComponent("SpriteText"));
                if (pc.FrameData[i].CardFrame.Count > 3 && pc.FrameData[i].CardFrame[3])
                {
                    pc.FrameData[i].CardFrame[3] = spriteText;
                }
                else
                {
                    pc.FrameData[i].CardFrame.Add(spriteText);
                }
                spriteText.Text = string.Empty;
            }
            // The card's name label is set from the one-based name preference.
            spriteText = ((SpriteText)scoreCard.transform.Find("ScoreCardName").GetComponent("SpriteText"));
            spriteText.Text = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", PlayerIndex), "Name"));
        }
        SpriteText goldPinText = ((SpriteText)scoreCard.transform.Find("GoldPinTotal").GetComponent("SpriteText"));
        // The golden-pin total is read from PlayerData[CurrentPlayer], not from pc, so callers set
        // CurrentPlayer to the card's player first.
        goldPinText.Text = RuntimeServices.op_Addition(PlayerData[CurrentPlayer].GoldenPins, string.Empty);
    }

    /// <summary>
    /// Overrides the stored name of one player; InitPlayerHashData must have created PlayerData
    /// first.
    /// </summary>
    public virtual void initPlayerData(int pos, string playerName)
    {
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Init ", playerName), " data"));
        PlayerData[pos].PlayerName = playerName;
    }

    /// <summary>
    /// Copies per-level values from the scene's LevelSettings component. The skybox is only
    /// replaced when the level provides one, and the reward material falls back to
    /// DefaultRewardTexture when the level has none.
    /// </summary>
    public virtual void SetLevelSettings()
    {
        Debug.Log("Set Level Settings");
        LevelSettings levelSettings = ((LevelSettings)GameObject.Find("LevelSettings").GetComponent("LevelSettings"));
        UserMap = levelSettings.UserMap;
        SphereMap = levelSettings.SphereMap;
        OpenFeintID = levelSettings.OpenFeintID;
        GameCenterID = levelSettings.GameCenterID;
        if (levelSettings.Skybox)
        {
            RenderSettings.skybox = levelSettings.Skybox;
        }
        if (levelSettings.RewardTexture)
        {
            RewardMaterial.mainTexture = levelSettings.RewardTexture;
        }
        else
        {
            RewardMaterial.mainTexture = DefaultRewardTexture;
        }
        RenderSettings.ambientLight = levelSettings.AmbientLight;
    }

    /// <summary>
    /// Sets up a new game. Being a coroutine, it must be started as one. Time is frozen while
    /// objects are wired up, then resumed before the 1.5 s wait, which could never end at time
    /// scale zero.
    /// </summary>
    public virtual IEnumerator Init()
    {
        Resources.UnloadUnusedAssets();
        Debug.Log("Init Level");
        Time.timeScale = 0;
        int numPlayers = PlayerPrefs.GetInt("NumberPlayers");
        // Gravity is captured before anything can change it, so OnDestroy can restore it.
        DefaultGravity = Physics.gravity;
        InitPlayerHashData(numPlayers);
        Destroy(GPBtn.collider);
        if (PlayerPrefs.GetInt("pinPurchase") == 0)
        {
            Destroy(GPBtn.collider);
        }
        SetLevelSettings();
        HideRewardText();
        // These objects are parented under this one so that Message and the other broadcasts from
        // here reach them.
        Player.transform.parent = transform;
        PanelMgr.transform.parent = transform;
        PinSetup = ((PinController)GameObject.Find("PinSetup").GetComponent("PinController"));
        PinSetup.transform.parent = transform;
        Replay1Mgr = ((CamController)GameObject.Find("Replay1").GetComponent("CamController"));
        Replay2Mgr = ((CamController)GameObject.Find("Replay2").GetComponent("CamController"));
        IntroMgr = ((CamController)GameObject.Find("Intro").GetComponent("CamController"));
        EndgameMgr = ((CamController)GameObject.Find("EndGame").GetComponent("CamController"));
        TransitionMgr = ((CamController)GameObject.Find("Transition").GetComponent("CamController"));
        BallSelectionMgr.gameObject.SetActiveRecursively(false);
        MenuBgk.SetActiveRecursively(false);
        int i = 4;
        // Hides and moves aside the score cards of seats beyond the player count, counting down
        // from 4; e.g. with 2 players, Player4 and then Player3 are hidden and moved to x -7000.
        while (i > numPlayers)
        {
            GameObject scoreCard = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", i), "_Scorecard"));
            if (scoreCard)
            {
                scoreCard.SetActiveRecursively(false);
                Vector3 position = scoreCard.transform.position;
                position.x = -7000f;
                scoreCard.transform.position = position;
                scoreCard.active = false;
            }
            i--;
        }
        CommentatorMgr commentatorMgr = ((CommentatorMgr)GameObject.Find("Commentators").GetComponent("CommentatorMgr"));
        if (commentatorMgr)
        {
            commentatorMgr.gameObject.transform.parent = transform;
            commentatorMgr.Init();
        }
        setState("InitGame");
        // The spin plate starts collapsed; LateUpdate then sizes it from SpinBase.
        Vector3 localScale = SpinPlate.transform.localScale;
        localScale.z = 0f;
        SpinPlate.transform.localScale = localScale;
        PanelMgr.transform.Find("Left_Panel").gameObject.SetActiveRecursively(false);
        PanelMgr.transform.Find("Options_Panel").gameObject.SetActiveRecursively(false);
        PanelMgr.transform.Find("PreGameOver_Panel").gameObject.SetActiveRecursively(false);
        PanelMgr.transform.Find("Confirm_Tutorial").gameObject.SetActiveRecursively(false);
        PanelMgr.transform.Find("GameOver_Panel").gameObject.SetActiveRecursively(false);
        // The stored player number is one-based while CurrentPlayer is zero-based.
        PlayerPrefs.SetInt("CurrentPlayer", 1);
        CurrentPlayer = 0;
        Time.timeScale = DefaultTimeScale;
        GameObject[] sounds = GameObject.FindGameObjectsWithTag("Sound");
        for (int j = 0; j < sounds.Length; j++)
        {
            // The stored integer becomes the volume directly.
            sounds[j].audio.volume = PlayerPrefs.GetInt("SOUND");
        }
        sounds = GameObject.FindGameObjectsWithTag("Commentators");
        for (int j = 0; j < sounds.Length; j++)
        {
            sounds[j].audio.volume = PlayerPrefs.GetInt("COMM");
        }
        sounds = GameObject.FindGameObjectsWithTag("Music");
        for (int j = 0; j < sounds.Length; j++)
        {
            if (PlayerPrefs.GetInt("MUSIC") != 0)
            {
                // Music plays at 0.4 volume when the MUSIC preference is non-zero and is muted
                // otherwise.
                sounds[j].audio.volume = 0.4f;
            }
            else
            {
                sounds[j].audio.volume = 0f;
            }
        }
        GameObject setting = GameObject.Find("LevelSettings");
        if (setting)
        {
            setting.transform.parent = transform;
        }
        changeCubemaps();
        PlayerFrameText.Text = "Score:0";
        PinIndicatorName.Text = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", CurrentPlayer + 1), "Name"));
        LastPlayer = CurrentPlayer;
        InitRewards();
        PowerUpMgr.SetCounters();
        Shader.WarmupAllShaders();
        yield return new WaitForSeconds(1.5f);
        // When the tutorial preference is set, time is frozen behind the tutorial prompt and
        // SkipTut or ShowTut resumes the game; otherwise the intro camera, music and Intro state
        // start at once.
        if (PlayerPrefs.GetInt("TUTORIAL") != 0)
        {
            Time.timeScale = 0;
            PanelMgr.BringInImmediate("Confirm_Tutorial");
        }
        else
        {
            IntroTransition();
            PlayMusic();
            setState("Intro");
        }
    }

    /// <summary>
    /// Removes any open panel.
    /// </summary>
    public virtual void Rolling()
    {
        PanelMgr.Dismiss();
    }

    public virtual int GetCurrentFrame()
    {
        return PlayerData[CurrentPlayer].CurrentFrame;
    }

    /// <summary>
    /// Prepares the next frame. It runs when the score-card camera finishes or when a replay or
    /// score card is skipped; by then SwitchPlayer has already chosen the next bowler, and
    /// LastPlayer is set to that player.
    /// </summary>
    public virtual void ResetFrameHelper()
    {
        Debug.Log("ResetFrameHelper");
        if (Player.BowlingBall)
        {
            Destroy(Player.BowlingBall);
            Player.BowlingBall = null;
        }
        LastPlayer = CurrentPlayer;
        PlayerPrefs.SetString("CurrentPowerUp", string.Empty);
        iTween.FadeTo(SpinMeter, (new Hashtable
        {
            {
                "alpha",
                1
            },
            {
                "time",
                0f
            },
            {
                "easetype",
                "linear"
            }
        }));
        GPFrameText.Text = "0";
        Vector3 localScale = GPSpinBar.transform.localScale;
        localScale.z = 0f;
        GPSpinBar.transform.localScale = localScale;
        GPMultiText.Text = "1x";
        GPFrameText.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        GPMultiText.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        GoldpinTotal.transform.localScale = new Vector3(1f, 1f, 1f);
        // Disarms the camera timer so Update cannot score a roll from the previous frame.
        camTimeComplete = -1f;
        GPSpinFactor = 0f;
        GPSpinTotal = 0f;
        StopBallRollingSound();
        Vector3 localScale2 = GPSpinBar.transform.localScale;
        localScale2.z = 0f;
        GPSpinBar.transform.localScale = localScale2;
        SpinMeterParticleBar.emit = false;
        SpinMeterParticleBar2.emit = false;
        PlayerReachedBar1 = false;
        PlayerReachedBar2 = false;
        LastGPinKnockdownCount = 0;
        LastPinKnockdownCount = 0;
        IsSplit = false;
        HideRewardText();
        HidePins = false;
        // Snapshots the golden pins of the player about to bowl, so the next count-up starts from
        // this value.
        PlayerData[CurrentPlayer].PrevGoldenPins = PlayerData[CurrentPlayer].GoldenPins;
        PlayerFrameText.Text = RuntimeServices.op_Addition("Score:", PlayerData[CurrentPlayer].GetCurrentScore());
        if (IsSplit)
        {
            Invoke("HideSplitText", 2);
        }
        // Stops every running tween, including the score-card pops, so the last mark is put back
        // to normal size below.
        iTween.Stop();
        Time.timeScale = DefaultTimeScale;
        StopAllSounds();
        IntroMgr.StopAllCams();
        // The pin rack is only reset when the game goes on; otherwise the GameOver state takes
        // over.
        if (!CheckPlayerGameOver())
        {
            Message("PinsResetFrame");
        }
        if (ScoreCardLastText)
        {
            ScoreCardLastText.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        Message("ClearRecording");
        if (CheckPlayerGameOver())
        {
            setState("GameOver");
        }
        else
        {
            // y 65 is the closed height of the spin base, the same height CloseMeter moves it to
            // and the one LateUpdate treats as a collapsed plate.
            Vector3 localPosition = SpinBase.transform.localPosition;
            localPosition.y = 65f;
            SpinBase.transform.localPosition = localPosition;
            setState("ResetFrame");
            EnableSmoothFollowLocked();
        }
    }

    /// <summary>
    /// Hides every reward object so none shows until PlayReward picks one.
    /// </summary>
    public virtual void InitRewards()
    {
        int i = 0;
        i = 0;
        while (i < StrikeRewards.Length)
        {
            StrikeRewards[i].SetActiveRecursively(false);
            i++;
        }
        i = 0;
        while (i < SpareRewards.Length)
        {
            SpareRewards[i].SetActiveRecursively(false);
            i++;
        }
        i = 0;
        while (i < SplitRewards.Length)
        {
            SplitRewards[i].SetActiveRecursively(false);
            i++;
        }
        i = 0;
        while (i < TurkeyRewards.Length)
        {
            TurkeyRewards[i].SetActiveRecursively(false);
            i++;
        }
    }

    /// <summary>
    /// Shows and animates a random object from the array matching the reward name; Random.Range
    /// with integers never returns the upper bound, so the index stays inside the array.
    /// </summary>
    public virtual void PlayReward(string reward)
    {
        Debug.Log(RuntimeServices.op_Addition("Play Reward ", reward));
        if (reward == "Strike")
        {
            CurrentReward = StrikeRewards[UnityEngine.Random.Range(0, StrikeRewards.Length)];
        }
        else
        {
            if (reward == "Spare")
            {
                CurrentReward = SpareRewards[UnityEngine.Random.Range(0, SpareRewards.Length)];
            }
            else
            {
                if (reward == "Split")
                {
                    CurrentReward = SplitRewards[UnityEngine.Random.Range(0, SplitRewards.Length)];
                }
                else
                {
                    if (reward == "Turkey")
                    {
                        CurrentReward = TurkeyRewards[UnityEngine.Random.Range(0, TurkeyRewards.Length)];
                    }
                }
            }
        }
        // A name other than the four listed leaves CurrentReward as it was, and that object is
        // activated again.
        CurrentReward.SetActiveRecursively(true);
        CurrentReward.animation.Play();
    }

    /// <summary>
    /// Prepares another roll by the same player: after a Continue, or when the intro camera ends.
    /// Unlike ResetFrameHelper it keeps the knockdown counts and LastPlayer and does not stop other
    /// tweens.
    /// </summary>
    public virtual void ResetPlayerHelper()
    {
        Debug.Log("ResetPlayerHelper");
        if (Player.BowlingBall)
        {
            Destroy(Player.BowlingBall);
            Player.BowlingBall = null;
        }
        PlayerPrefs.SetString("CurrentPowerUp", string.Empty);
        iTween.FadeTo(SpinMeter, (new Hashtable
        {
            {
                "alpha",
                1
            },
            {
                "time",
                0f
            },
            {
                "easetype",
                "linear"
            }
        }));
        GPFrameText.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        GPMultiText.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        Vector3 localScale = GPSpinBar.transform.localScale;
        localScale.z = 0f;
        GPSpinBar.transform.localScale = localScale;
        GPMultiText.Text = "1x";
        GPSpinFactor = 0f;
        GPSpinTotal = 0f;
        IntroMgr.StopAllCams();
        StopBallRollingSound();
        SpinMeterParticleBar.emit = false;
        SpinMeterParticleBar2.emit = false;
        PlayerReachedBar1 = false;
        PlayerReachedBar2 = false;
        HidePins = false;
        camTimeComplete = -1f;
        StopSpecSound("Gutter_SND");
        // After a split the reward stays up for three more seconds so the split is still visible
        // while the player lines up the next roll.
        if (IsSplit)
        {
            Invoke("HideSplitText", 3);
        }
        else
        {
            HideRewardText();
        }
        GPSpinFactor = 0f;
        Time.timeScale = DefaultTimeScale;
        if (ScoreCardLastText)
        {
            ScoreCardLastText.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        if (CheckPlayerGameOver())
        {
            setState("GameOver");
        }
        else
        {
            // The pin and recording resets run only while the game is still on; otherwise the
            // GameOver state takes over.
            Vector3 localPosition = SpinBase.transform.localPosition;
            localPosition.y = 65f;
            SpinBase.transform.localPosition = localPosition;
            Message("ClearRecording");
            Message("PinsResetPlayer");
            setState("ResetPlayer");
            MoveMeterIn();
            EnableSmoothFollowLocked();
        }
    }

    /// <summary>
    /// Passes the turn to the next player, wrapping from the last back to the first, e.g. 0, 1, 2,
    /// 0 with three players. A single player keeps the turn and PrevPlayer is left unchanged.
    /// </summary>
    public virtual void SwitchPlayer()
    {
        if (PlayerData.Length == 1)
        {
            return;
        }
        PrevPlayer = CurrentPlayer;
        if (CurrentPlayer < PlayerData.Length - 1)
        {
            CurrentPlayer++;
            PlayerPrefs.SetInt("CurrentPlayer", CurrentPlayer + 1);
            PinIndicatorName.Text = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", CurrentPlayer + 1), "Name"));
        }
        else
        {
            CurrentPlayer = 0;
            PlayerPrefs.SetInt("CurrentPlayer", CurrentPlayer + 1);
            PinIndicatorName.Text = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", CurrentPlayer + 1), "Name"));
        }
        Debug.Log(RuntimeServices.op_Addition("Switching to player ", CurrentPlayer + 1));
    }

    /// <summary>
    /// Calls the named method on every component of this object and its children;
    /// DontRequireReceiver keeps it silent when no one handles it.
    /// </summary>
    public virtual void Message(string func)
    {
        gameObject.BroadcastMessage(func, null, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void ballSelect()
    {
        setState("BallSelect");
    }

    /// <summary>
    /// Changes state and broadcasts the new name so the handlers named after it run. Setting the
    /// same state again does nothing, so handlers never run twice in a row for one state; curState
    /// is updated before the broadcast, so handlers see the new state through getState.
    /// </summary>
    public virtual void setState(string s)
    {
        if (curState == s)
        {
            return;
        }
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Go to state: ", s), " from "), curState));
        prevState = curState;
        curState = s;
        Message(curState);
    }

    public virtual string getState()
    {
        return curState;
    }

    public virtual string getPrevState()
    {
        return prevState;
    }

    /// <summary>
    /// Sends PlaySound("Music") to every object tagged Music and to this object's own hierarchy.
    /// </summary>
    public virtual void PlayMusic()
    {
        GameObject[] musicObjects = GameObject.FindGameObjectsWithTag("Music");
        for (int i = 0; i < musicObjects.Length; i++)
        {
            musicObjects[i].gameObject.BroadcastMessage("PlaySound", "Music", SendMessageOptions.DontRequireReceiver);
        }
        gameObject.BroadcastMessage("PlaySound", "Music", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Broadcasts a sound request only when the SOUND preference is non-zero.
    /// </summary>
    public virtual void playSound(string snd)
    {
        if (PlayerPrefs.GetInt("SOUND") != 0)
        {
            gameObject.BroadcastMessage("PlaySound", snd, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Same gate as playSound, asking receivers to pick a random variant.
    /// </summary>
    public virtual void playRandomSound(string snd)
    {
        if (PlayerPrefs.GetInt("SOUND") != 0)
        {
            gameObject.BroadcastMessage("PlayRandomSound", snd, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void StopAllSounds()
    {
        gameObject.BroadcastMessage("StopSound", string.Empty, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void StopSpecSound(string snd)
    {
        gameObject.BroadcastMessage("StopSound", snd, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Stops the rolling sound through the assigned component instead of a broadcast.
    /// </summary>
    public virtual void StopBallRollingSound()
    {
        Rolling_SND.StopSound("Rolling_SND");
    }

    public virtual void StopCrowdRollingSound()
    {
        gameObject.BroadcastMessage("StopSound", "Crowd_Rolling", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void playStrike()
    {
        PlayReward("Strike");
    }

    public virtual void playTurkey()
    {
        PlayReward("Turkey");
    }

    public virtual void playSpare()
    {
        PlayReward("Spare");
    }

    public virtual void HideRewardText()
    {
        if (CurrentReward)
        {
            CurrentReward.SetActiveRecursively(false);
        }
    }

    public virtual void HideSplitText()
    {
        if (CurrentReward)
        {
            CurrentReward.SetActiveRecursively(false);
        }
    }

    public virtual void playGutterball()
    {
        gameObject.BroadcastMessage("Play", "Gutterball", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void changeCubemaps()
    {
        if (SphereMap)
        {
            gameObject.BroadcastMessage("changeTexture", SphereMap, SendMessageOptions.DontRequireReceiver);
        }
    }

    public virtual void playCrowdSound()
    {
        gameObject.BroadcastMessage("PlayRandomSound", "CrowdTrigger_SND", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void playCheerSound()
    {
        gameObject.BroadcastMessage("PlayRandomSound", "Cheer_SND", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Arms pin detection; Update reads the pins once more than four seconds of game time have
    /// passed.
    /// </summary>
    public virtual void determineScore()
    {
        detectPinsOnUpdate = true;
        timeComplete = Time.time;
    }

    /// <summary>
    /// Arms the camera timer; Update scores the roll more than eight seconds later, unless pin
    /// detection is already armed.
    /// </summary>
    public virtual void CamReachedEnd()
    {
        camTimeComplete = Time.time;
    }

    public virtual void Throw()
    {
        OpenMeter();
    }

    /// <summary>
    /// The game is over only when every card says so. Once true, the result is latched in
    /// IsGameOver and the cards are not asked again.
    /// </summary>
    public virtual bool CheckPlayerGameOver()
    {
        Debug.Log("Check Player GameOver");
        bool result;
        if (IsGameOver)
        {
            result = true;
        }
        else
        {
            int i = 0;
            while (i < PlayerData.Length)
            {
                if (!PlayerData[i].IsPlayerGameOver())
                {
                    IsGameOver = false;
                    result = false;
                    return result;
                }
                i++;
            }
            IsGameOver = true;
            result = IsGameOver;
        }
        return result;
    }

    /// <summary>
    /// Ends an open frame. The commentary is chosen by pins knocked down: 0 Miss, 1 One, 2 to 4
    /// Few, 6 or more Most, and 5 gets none.
    /// </summary>
    public virtual IEnumerator FrameOver()
    {
        Debug.Log("Frame over");
        detectPinsOnUpdate = false;
        if (LastPinKnockdownCount == 0)
        {
            Message("Miss");
        }
        else
        {
            if (LastPinKnockdownCount == 1)
            {
                Message("One");
            }
            else
            {
                if (LastPinKnockdownCount >= 6)
                {
                    Message("Most");
                }
                else
                {
                    if (LastPinKnockdownCount > 1 && LastPinKnockdownCount < 5)
                    {
                        Message("Few");
                    }
                }
            }
        }
        PlayerBall.BroadcastMessage("TurnOffParticles", null, SendMessageOptions.DontRequireReceiver);
        ScoreSpinGP("FrameOver");
        // The card is drawn and the frame advanced before the player switch, so it is the bowler's
        // own card that is updated.
        UpdateDisplayCard();
        if (PlayerData[CurrentPlayer].IncFrame())
        {
            SwitchPlayer();
        }
        BallController bowlingball = (BallController)Player.BowlingBall.GetComponent("BallController");
        TransformRecord transformRecord = (TransformRecord)bowlingball.GetComponent("TransformRecord");
        bowlingball.IgnoreCollider = true;
        // Without a recorder the replay length defaults to 5; otherwise it is a tenth of the
        // recording position, e.g. 120 gives 12, a 4.8 s replay camera and the score card after 3
        // s.
        ReplayFrames = 5;
        if (transformRecord)
        {
            ReplayFrames = (int)(transformRecord.GetCurrentRecordingPosition() * 0.1f);
        }
        DisableSmoothFollowLocked();
        Message("ResetCameraSettings");
        setState("Replay");
        // Replays run at normal speed; ScoreCardTransition returns to DefaultTimeScale.
        Time.timeScale = 1;
        Replay1();
        Invoke("ScoreCardTransition", ReplayFrames * 0.25f);
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// After a one-second wait, plays the strike twice: the second camera starts at 0.25 times
    /// ReplayFrames and the score card follows at 0.5 times, e.g. 3 s and 6 s for 12.
    /// </summary>
    public virtual IEnumerator StrikeReplay()
    {
        yield return new WaitForSeconds(1);
        BallController bowlingball = (BallController)Player.BowlingBall.GetComponent("BallController");
        TransformRecord transformRecord = (TransformRecord)bowlingball.GetComponent("TransformRecord");
        bowlingball.IgnoreCollider = true;
        ReplayFrames = 5;
        if (transformRecord)
        {
            ReplayFrames = (int)(transformRecord.GetCurrentRecordingPosition() * 0.1f);
        }
        DisableSmoothFollowLocked();
        Message("ResetCameraSettings");
        setState("Replay");
        Time.timeScale = 1;
        Replay1();
        Invoke("Replay2", ReplayFrames * 0.25f);
        Invoke("ScoreCardTransition", ReplayFrames * 0.5f);
    }

    /// <summary>
    /// Marks where the replays start, using the ball's current recording position.
    /// </summary>
    public virtual void SetCurrentRecordingPos()
    {
        TransformRecord transformRecord = (TransformRecord)Player.BowlingBall.GetComponent("TransformRecord");
        if (transformRecord)
        {
            StartReplayFrame = transformRecord.GetCurrentRecordingPosition();
        }
    }

    /// <summary>
    /// Like StrikeReplay, but with a single replay angle before the score card.
    /// </summary>
    public virtual IEnumerator SpareReplay()
    {
        yield return new WaitForSeconds(1);
        BallController bowlingball = (BallController)Player.BowlingBall.GetComponent("BallController");
        TransformRecord transformRecord = (TransformRecord)bowlingball.GetComponent("TransformRecord");
        bowlingball.IgnoreCollider = true;
        ReplayFrames = 5;
        if (transformRecord)
        {
            ReplayFrames = (int)(transformRecord.GetCurrentRecordingPosition() * 0.1f);
        }
        DisableSmoothFollowLocked();
        Message("ResetCameraSettings");
        setState("Replay");
        Time.timeScale = 1;
        Replay1();
        Invoke("ScoreCardTransition", ReplayFrames * 0.25f);
    }

    /// <summary>
    /// Handles a strike. A streak of exactly 2 plays Double, exactly 3 plays Turkey with the turkey
    /// reward, and any other streak plays the plain strike comment and reward.
    /// </summary>
    public virtual IEnumerator Strike()
    {
        Debug.Log("Strike");
        detectPinsOnUpdate = false;
        HidePins = true;
        AchievementMgr.StrikeAchievement(PlayerData[CurrentPlayer].StrikeStreak);
        PlayerBall.BroadcastMessage("TurnOffParticles", null, SendMessageOptions.DontRequireReceiver);
        PlayerPrefs.SetInt("StrikeTotal", 0);
        PlayerData[CurrentPlayer].NumStrikes++;
        if (PlayerData[CurrentPlayer].StrikeStreak == 2)
        {
            Message("Double");
            playStrike();
        }
        else
        {
            if (PlayerData[CurrentPlayer].StrikeStreak == 3)
            {
                Message("Turkey");
                playTurkey();
            }
            else
            {
                Message("StrikeAudio");
                playStrike();
            }
        }
        playCheerSound();
        // Awards the achievement for the power-up in use on this strike, if it is one of the three
        // listed.
        string power = PlayerPrefs.GetString("CurrentPowerUp");
        if (power == "PowerUpBomb")
        {
            AchievementMgr.AwardAchievement("pow_bomb1", 100f);
        }
        else
        {
            if (power == "PowerUpSplit")
            {
                AchievementMgr.AwardAchievement("pow_splits1", 100f);
            }
            else
            {
                if (power == "PowerUpSteer")
                {
                    AchievementMgr.AwardAchievement("pow_steer1", 100f);
                }
            }
        }
        ScoreSpinGP("Strike");
        UpdateDisplayCard();
        // Golden pins and the card are updated before IncFrame so they are credited to the player
        // who bowled.
        if (PlayerData[CurrentPlayer].IncFrame())
        {
            SwitchPlayer();
        }
        StartCoroutine_Auto(StrikeReplay());
        yield return new WaitForSeconds(3);
    }

    /// <summary>
    /// Handler broadcast by Continue for a split: marks the frame as split, shows a split reward
    /// and adds one to the stored split total.
    /// </summary>
    public virtual void SPLIT()
    {
        IsSplit = true;
        PlayReward("Split");
        int splitTotal = PlayerPrefs.GetInt("stSplitTotal") + 1;
        PlayerPrefs.SetInt("stSplitTotal", splitTotal);
    }

    /// <summary>
    /// Same handling as SPLIT for the message Continue sends on a 7-10 split.
    /// </summary>
    public virtual void SPLIT710()
    {
        IsSplit = true;
        PlayReward("Split");
        int splitTotal = PlayerPrefs.GetInt("stSplitTotal") + 1;
        PlayerPrefs.SetInt("stSplitTotal", splitTotal);
    }

    /// <summary>
    /// Handles a spare. If the first roll left a split, it counts as a split pick-up: the pick-up
    /// comment, the achievement for that split name and the stored pick-up total.
    /// </summary>
    public virtual IEnumerator Spare()
    {
        Debug.Log("Spare");
        detectPinsOnUpdate = false;
        HidePins = true;
        AchievementMgr.SpareAchievement();
        PlayerData[CurrentPlayer].NumSpares++;
        playSpare();
        PlayerBall.BroadcastMessage("TurnOffParticles", null, SendMessageOptions.DontRequireReceiver);
        if (IsSplit)
        {
            Message("SPLITPICKUP");
            AchievementMgr.SplitAchievement(SplitName);
            int splitPicks = PlayerPrefs.GetInt("stSplitPicksTotal") + 1;
            PlayerPrefs.SetInt("stSplitPicksTotal", splitPicks);
        }
        else
        {
            Message("SpareAudio");
        }
        playCheerSound();
        ScoreSpinGP("Spare");
        UpdateDisplayCard();
        if (PlayerData[CurrentPlayer].IncFrame())
        {
            SwitchPlayer();
        }
        StartCoroutine_Auto(SpareReplay());
        yield return new WaitForSeconds(3);
    }

    /// <summary>
    /// Shows the split label, fading in over 0.5 s; it starts fading out 3 s later.
    /// </summary>
    public virtual void FadeInSplitText()
    {
        SplitType.renderer.enabled = true;
        iTween.FadeTo(SplitType.gameObject, (new Hashtable
        {
            {
                "alpha",
                1
            },
            {
                "time",
                0.5f
            },
            {
                "easetype",
                "linear"
            }
        }));
        Invoke("FadeOutText", 3);
    }

    /// <summary>
    /// Fades the label out over one second and then calls DisableText on this object.
    /// </summary>
    public virtual void FadeOutText()
    {
        iTween.FadeTo(SplitType.gameObject, (new Hashtable
        {
            {
                "alpha",
                0
            },
            {
                "time",
                1
            },
            {
                "easetype",
                "linear"
            },
            {
                "oncomplete",
                "DisableText"
            },
            {
                "oncompletetarget",
                gameObject
            }
        }));
    }

    /// <summary>
    /// Hides the label's renderer once it is fully faded.
    /// </summary>
    public virtual void DisableText()
    {
        SplitType.renderer.enabled = false;
    }

    /// <summary>
    /// Handles a roll that leaves the frame open for another roll. Splits are only looked for when
    /// the card's BaseCurrentSet is 1.
    /// </summary>
    public virtual IEnumerator Continue()
    {
        Debug.Log("Continue");
        string text = string.Empty;
        if (PlayerData[CurrentPlayer].BaseCurrentSet == 1)
        {
            text = PinSetup.CheckForSplits();
        }
        if (text != string.Empty)
        {
            // A 7-10 split gets a fixed label; other split names from PinSetup are shown as given,
            // and the generic "Split" is not faded in.
            if (text == "SPLIT710")
            {
                Message("SPLIT710");
                SplitType.Text = "7-10 Split";
            }
            else
            {
                Message("SPLIT");
                SplitType.Text = text;
            }
            SplitName = SplitType.Text;
            if (text != "Split")
            {
                FadeInSplitText();
            }
        }
        else
        {
            if (LastPinKnockdownCount == 0)
            {
                Message("Miss");
            }
            else
            {
                if (LastPinKnockdownCount == 1)
                {
                    Message("One");
                }
                else
                {
                    if (LastPinKnockdownCount >= 6)
                    {
                        Message("Most");
                    }
                    else
                    {
                        if (LastPinKnockdownCount > 1 && LastPinKnockdownCount < 5)
                        {
                            Message("Few");
                        }
                    }
                }
            }
        }
        // If this roll ended the player's game, the card is finished and the score card shown
        // straight away with no replay; otherwise the next roll is set up after one second.
        if (PlayerData[CurrentPlayer].IsPlayerGameOver())
        {
            ScoreSpinGP("FrameOver");
            UpdateDisplayCard();
            SwitchPlayer();
            ScoreCardTransition();
        }
        else
        {
            ScoreSpinGP("Continue");
            yield return new WaitForSeconds(1);
            ResetPlayerHelper();
        }
    }

    /// <summary>
    /// Clears the tutorial preference so later games skip the prompt, then resumes time and starts
    /// the intro.
    /// </summary>
    public virtual void SkipTut()
    {
        PlayerPrefs.SetInt("TUTORIAL", 0);
        Time.timeScale = DefaultTimeScale;
        IntroTransition();
        PlayMusic();
        setState("Intro");
    }

    /// <summary>
    /// Resumes time and starts the intro while leaving the tutorial preference set.
    /// </summary>
    public virtual void ShowTut()
    {
        Time.timeScale = DefaultTimeScale;
        IntroTransition();
        PlayMusic();
        setState("Intro");
    }

    public virtual void TutDialog()
    {
        PanelMgr.BringInImmediate("Confirm_Tutorial");
    }

    /// <summary>
    /// Starts the intro camera, which calls ResetPlayerHelper on this object when it finishes.
    /// </summary>
    public virtual void IntroTransition()
    {
        IntroMgr.SetCurrentCamera(-1f, gameObject, "ResetPlayerHelper");
        PanelMgr.Dismiss();
    }

    /// <summary>
    /// Waits one second before switching to the end-game camera.
    /// </summary>
    public virtual IEnumerator EndGame()
    {
        yield return new WaitForSeconds(1);
        EndgameMgr.SetCurrentCamera(-1f);
    }

    /// <summary>
    /// Turns off the follow camera during replays and transitions; a camera without the component
    /// is left alone.
    /// </summary>
    public virtual void DisableSmoothFollowLocked()
    {
        SmoothFollowLocked smoothFollowLocked = ((SmoothFollowLocked)Camera.main.GetComponent("SmoothFollowLocked"));
        if (smoothFollowLocked)
        {
            smoothFollowLocked.enabled = false;
        }
    }

    public virtual void EnableSmoothFollowLocked()
    {
        SmoothFollowLocked smoothFollowLocked = ((SmoothFollowLocked)Camera.main.GetComponent("SmoothFollowLocked"));
        if (smoothFollowLocked)
        {
            smoothFollowLocked.enabled = true;
        }
    }

    /// <summary>
    /// First replay angle: tells receivers a replay is starting, resets the ball's particles, shows
    /// Replay_Panel and replays the recording from StartReplayFrame. The camera runs for 0.4 times
    /// ReplayFrames, e.g. 4.8 s for 12.
    /// </summary>
    public virtual void Replay1()
    {
        Message("Replay");
        PlayerBall.BroadcastMessage("ResetParticles", null, SendMessageOptions.DontRequireReceiver);
        PanelMgr.BringInImmediate("Replay_Panel");
        gameObject.BroadcastMessage("ReplayRecordingFromIndex", StartReplayFrame, SendMessageOptions.DontRequireReceiver);
        Replay1Mgr.SetCurrentCamera(ReplayFrames * 0.4f);
    }

    /// <summary>
    /// Second replay angle, the same as Replay1 without bringing in the panel again.
    /// </summary>
    public virtual void Replay2()
    {
        Message("Replay");
        PlayerBall.BroadcastMessage("ResetParticles", null, SendMessageOptions.DontRequireReceiver);
        gameObject.BroadcastMessage("ReplayRecordingFromIndex", StartReplayFrame, SendMessageOptions.DontRequireReceiver);
        Replay2Mgr.SetCurrentCamera(ReplayFrames * 0.4f);
    }

    /// <summary>
    /// Leaves the replay for the score card. After a strike or spare every pin is hidden, otherwise
    /// only the fallen ones; the transition camera calls ResetFrameHelper when it ends.
    /// </summary>
    public virtual void ScoreCardTransition()
    {
        Debug.Log("Transition, Display ScoreCard");
        if (HidePins)
        {
            PinSetup.hideAllPins();
        }
        else
        {
            PinSetup.hideOffPins();
        }
        if (Player.BowlingBall)
        {
            Destroy(Player.BowlingBall);
            Player.BowlingBall = null;
        }
        Message("ClearRecording");
        Message("ResetCameraSettings");
        DisableSmoothFollowLocked();
        TransitionMgr.StopAllCams();
        setState("ScoreCard");
        detectPinsOnUpdate = false;
        HideRewardText();
        Time.timeScale = DefaultTimeScale;
        TransitionMgr.SetCurrentCamera(-1f, gameObject, "ResetFrameHelper");
        PanelMgr.BringIn("Score_Panel");
        ShowScoreCardGoldenPins();
    }

    /// <summary>
    /// Runs right after SetScore, so the card's streaks already include this roll.
    /// </summary>
    public virtual void CheckForAchievements()
    {
        if (PlayerData[CurrentPlayer].OpenFrameStreak == 3)
        {
            AchievementMgr.AwardAchievement("miss_3", 100f);
        }
        if (PlayerData[CurrentPlayer].NonOpenFrameStreak >= 10)
        {
            AchievementMgr.AwardAchievement("game_clean", 100f);
        }
        // The listed splits earn this award when the roll got no golden pins and did not end as a
        // gutter ball.
        if (LastGPinKnockdownCount == 0 && IsSplit && (SplitName == "2-10 Split" || SplitName == "3-10 Split" || SplitName == "7-10 Split" || SplitName == "4-10 Split" || SplitName == "6-7 Split") && getState() != "Gutterball")
        {
            AchievementMgr.AwardAchievement("miss_1", 100f);
        }
    }

    /// <summary>
    /// Invoked by CloseMeter half a second after the meter closes.
    /// </summary>
    public virtual void LowerSpinBar()
    {
        SpinMeterParticleBar.emit = false;
        SpinMeterParticleBar2.emit = false;
    }

    public virtual void MoveSpinBarOut()
    {
    }

    /// <summary>
    /// Stops the spin particles and lets the meter spin on with an elastic ease; the sign of
    /// localScale.x sets the direction.
    /// </summary>
    public virtual void StopSpinFactor()
    {
        SpinMeterParticleBar.emit = false;
        SpinMeter.transform.Rotate(0, 0, 500 * GPSpinFactor * Time.deltaTime * SpinMeter.transform.localScale.x);
        iTween.RotateTo(SpinMeter.gameObject, (new Hashtable
        {
            {
                "z",
                1000 * GPSpinFactor * Time.deltaTime * SpinMeter.transform.localScale.x
            },
            {
                "time",
                1
            },
            {
                "easetype",
                "elastic"
            }
        }));
    }

    /// <summary>
    /// Mirrors the meter, so the rotation in UpdateSpinFactor and StopSpinFactor, which multiplies
    /// by localScale.x, turns the other way.
    /// </summary>
    public virtual void ScaleLeft()
    {
        Vector3 localScale = SpinMeter.transform.localScale;
        localScale.x = -0.9f;
        SpinMeter.transform.localScale = localScale;
    }

    /// <summary>
    /// Restores the meter to its unmirrored width, undoing ScaleLeft.
    /// </summary>
    public virtual void ScaleRight()
    {
        Vector3 localScale = SpinMeter.transform.localScale;
        localScale.x = 0.9f;
        SpinMeter.transform.localScale = localScale;
    }

    /// <summary>
    /// Adds SpinAdd times GPSpinFactor to the spin total and redraws the meter, with fill = total /
    /// 3000. E.g. 1200 plus 10 x 40 gives 1600 and a fill of about 0.53, which passes the first
    /// threshold.
    /// </summary>
    public virtual void UpdateSpinFactor(float SpinAdd)
    {
        int previousTotal = (int)GPSpinTotal;
        GPSpinTotal += SpinAdd * GPSpinFactor;
        GPSpinTotal = Mathf.Clamp(GPSpinTotal, 0f, 3000f);
        float fill = GPSpinTotal / 3000f;
        int currentTotal = (int)GPSpinTotal;
        // A total of zero just collapses the bar.
        if (GPSpinTotal == 0f)
        {
            Vector3 localScale = GPSpinBar.transform.localScale;
            localScale.z = 0f;
            GPSpinBar.transform.localScale = localScale;
        }
        else
        {
            SpinMeter.transform.Rotate(0, 0, 500 * GPSpinFactor * Time.deltaTime * SpinMeter.transform.localScale.x);
            // The first particle bar emits only on updates where the whole-number part of the
            // total changes; the second emits while the total lies strictly between 1 and 3000.
            if (previousTotal != currentTotal && currentTotal > 1)
            {
                SpinMeterParticleBar.emit = true;
            }
            else
            {
                SpinMeterParticleBar.emit = false;
            }
            if (GPSpinTotal > 1f && GPSpinTotal < 3000f)
            {
                SpinMeterParticleBar2.emit = true;
            }
            else
            {
                SpinMeterParticleBar2.emit = false;
            }
            // Half full is a total of 1500, the point where ScoreSpinGP's multiplier becomes 2;
            // full is 3000, where it becomes 3.
            if (!PlayerReachedBar1 && fill >= 0.5f)
            {
                PlayerReachedBar1 = true;
                Invoke("PopMeterx2", 0.25f);
                Instantiate(SpinMeterParticle, GPMultiText.transform.position + new Vector3(-5, 5, 0), transform.rotation);
            }
            if (!PlayerReachedBar2 && fill >= 1f)
            {
                PlayerReachedBar2 = true;
                Invoke("PopMeterx3", 0.25f);
                Instantiate(SpinMeterParticle, GPMultiText.transform.position, transform.rotation);
            }
            GPSpinBar.renderer.material.color = Color.Lerp(SpinMeterStartColor, SpinMeterEndColor, fill);
            Vector3 localScale = GPSpinBar.transform.localScale;
            // The bar's depth grows with fill along negative z, from 0 to -1.
            localScale.z = fill * -1;
            GPSpinBar.transform.localScale = localScale;
        }
    }

    /// <summary>
    /// Shows the 2x multiplier with a sound and a punch; invoked a quarter second after the bar
    /// reaches half.
    /// </summary>
    public virtual void PopMeterx2()
    {
        GPMultiText.Text = "2x";
        gameObject.BroadcastMessage("PlaySound", "SpinMeter1_SND", SendMessageOptions.DontRequireReceiver);
        iTween.PunchScale(GPMultiText.gameObject, (new Hashtable
        {
            {
                "amount",
                new Vector3(2f, 2f, 2f)
            },
            {
                "time",
                1.25f
            }
        }));
    }

    /// <summary>
    /// Shows the 3x multiplier; invoked a quarter second after the bar fills.
    /// </summary>
    public virtual void PopMeterx3()
    {
        GPMultiText.Text = "3x";
        gameObject.BroadcastMessage("PlaySound", "SpinMeter2_SND", SendMessageOptions.DontRequireReceiver);
        iTween.PunchScale(GPMultiText.gameObject, (new Hashtable
        {
            {
                "amount",
                new Vector3(2f, 2f, 2f)
            },
            {
                "time",
                1.25f
            }
        }));
    }

    /// <summary>
    /// Handler for the GameOver state: shows the winner's totals, their ball, fireworks and the
    /// pre-game-over panel, fills every final card and updates the stored statistics.
    /// </summary>
    public virtual void GameOver()
    {
        Debug.Log("GameOver");
        int[] ranking = BringInRank();
        int winner = ranking[0];
        PlayerCard card = PlayerData[winner];
        int score = card.GetCurrentScore();
        EndGameScore.Text = RuntimeServices.op_Addition("Score: ", score);
        EndGameGPins.Text = RuntimeServices.op_Addition("GP: ", card.GoldenPins);
        EndGameStrikes.Text = RuntimeServices.op_Addition("Strikes: ", card.NumStrikes);
        EndGameSpares.Text = RuntimeServices.op_Addition("Spares: ", card.NumSpares);
        EndGameName.Text = RuntimeServices.op_Addition(card.PlayerName, string.Empty);
        // The winner's ball is loaded from "BowlingBalls/<name>", the name being read from the
        // one-based "Player<n>Ball" preference. Its BallController is removed so the copy stays on
        // display and does not play.
        string ballName = PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", winner + 1), "Ball"));
        GameObject displayBall = (GameObject)Instantiate(Resources.Load(RuntimeServices.op_Addition("BowlingBalls/", ballName), typeof(GameObject)));
        displayBall.transform.parent = DisplayBallParent.transform;
        displayBall.transform.localPosition = default(Vector3);
        displayBall.transform.localScale = new Vector3(200, 200, 200);
        displayBall.rigidbody.useGravity = false;
        displayBall.rigidbody.isKinematic = false;
        Destroy(displayBall.GetComponent("BallController"));
        displayBall.name = ballName;
        displayBall.layer = LayerMask.NameToLayer("UI");
        displayBall.BroadcastMessage("ScaleParticles", 6.5f, SendMessageOptions.DontRequireReceiver);
        StartFireworks();
        MoveMeterOut();
        StartCoroutine_Auto(EndGame());
        PanelMgr.BringIn("PreGameOver_Panel");
        // Runs before the statistics below so that skPinsEarned already includes this game's pins.
        GameOverScoreCards();
        int gamesPlayed = PlayerPrefs.GetInt("stTotalGamesPlayed") + 1;
        PlayerPrefs.SetInt("stTotalGamesPlayed", gamesPlayed);
        int stat = PlayerPrefs.GetInt("stHighScore");
        if (score > stat)
        {
            PlayerPrefs.SetInt("stHighScore", score);
        }
        stat = PlayerPrefs.GetInt("stGPHigh");
        if (card.GoldenPins > stat)
        {
            PlayerPrefs.SetInt("stGPHigh", card.GoldenPins);
        }
        stat = PlayerPrefs.GetInt("stScoreTotal");
        PlayerPrefs.SetInt("stScoreTotal", stat + score);
        // Averages use integer division, e.g. a score total of 1530 over 10 games stores 153.
        PlayerPrefs.SetInt("stScoreAverage", PlayerPrefs.GetInt("stScoreTotal") / gamesPlayed);
        PlayerPrefs.SetInt("stGPAverage", PlayerPrefs.GetInt("skPinsEarned") / gamesPlayed);
        ShowBannerAd();
    }

    /// <summary>
    /// Spawns one firework at a random x and y between -250 and 249, at z 800: the first kind when
    /// the roll is above 0.6, the second when above 0.2, the third otherwise. It reschedules itself
    /// within 0 to 0.6 s until StopFireworks cancels it.
    /// </summary>
    public virtual void StartFireworks()
    {
        float value = UnityEngine.Random.value;
        if (value > 0.6f)
        {
            Instantiate(Resources.Load("Prefabs/Firework_01", typeof(GameObject)), new Vector3(UnityEngine.Random.Range(-250, 250), UnityEngine.Random.Range(-250, 250), 800), Quaternion.identity);
        }
        else
        {
            if (value > 0.2f)
            {
                Instantiate(Resources.Load("Prefabs/Firework_02", typeof(GameObject)), new Vector3(UnityEngine.Random.Range(-250, 250), UnityEngine.Random.Range(-250, 250), 800), Quaternion.identity);
            }
            else
            {
                Instantiate(Resources.Load("Prefabs/Firework_03", typeof(GameObject)), new Vector3(UnityEngine.Random.Range(-250, 250), UnityEngine.Random.Range(-250, 250), 800), Quaternion.identity);
            }
        }
        Invoke("StartFireworks", UnityEngine.Random.Range(0f, 0.6f));
    }

    public virtual void StopFireworks()
    {
        CancelInvoke("StartFireworks");
    }

    /// <summary>
    /// Shows the banner only when the gameFree preference is 1.
    /// </summary>
    public virtual void ShowBannerAd()
    {
        if (PlayerPrefs.GetInt("gameFree") == 1)
        {
            Debug.Log("Creating iAd now... ");
            AdBinding.createAdBanner(true);
        }
        else
        {
            Debug.Log("Full Game, no iAds");
        }
    }

    /// <summary>
    /// Final screen: stops the fireworks, brings in every player's card and the game-over panel,
    /// removes the banner and starts the review prompt.
    /// </summary>
    public virtual void FinalGameOver()
    {
        Debug.Log("FinalGameOver");
        StopFireworks();
        BringInOtherCards();
        PanelMgr.BringIn("GameOver_Panel");
        Debug.Log("Destroy iAd...");
        AdBinding.destroyAdBanner();
        StartCoroutine(AskForReview());
    }

    /// <summary>
    /// Five seconds later, asks for a review using strings localized for the current language. The
    /// link key is "REVIEWURL" followed by the stored gameTag.
    /// </summary>
    public virtual IEnumerator AskForReview()
    {
        yield return new WaitForSeconds(5);
        string currentLanguage = EtceteraBinding.getCurrentLanguage();
        string reviewTitle = EtceteraBinding.getLocalizedString("REVIEWTITLE", currentLanguage);
        string reviewBody = EtceteraBinding.getLocalizedString("REVIEWBODY", currentLanguage);
        string gameTag = PlayerPrefs.GetString("gameTag");
        string reviewURL = EtceteraBinding.getLocalizedString(RuntimeServices.op_Addition("REVIEWURL", gameTag), currentLanguage);
        EtceteraBinding.askForReview(3, 48, reviewTitle, reviewBody, reviewURL);
        Debug.Log("Asked for Review...");
    }

    /// <summary>
    /// Applies the spin multiplier to the golden pins of a finished frame: the whole part of total
    /// / 1500 plus 1, so 0 to 1499 gives 1, 1500 to 2999 gives 2 and only the clamped 3000 gives 3.
    /// A Continue gets no golden pins, but every call closes the meter.
    /// </summary>
    public virtual void ScoreSpinGP(string framestate)
    {
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ScoreSpinGP ", framestate), " "), LastPinKnockdownCount));
        if (framestate == "Strike" || framestate == "Spare" || framestate == "FrameOver")
        {
            int multiplier = (int)(GPSpinTotal / 1500 + 1);
            // The multiplied value is stored back, so the card's count-up shows the same number
            // that was added. E.g. 20 weighted pins at a total of 1600 adds 40.
            LastGPinKnockdownCount *= multiplier;
            PlayerData[CurrentPlayer].GoldenPins += LastGPinKnockdownCount;
            GPFrameText.Text = RuntimeServices.op_Addition(LastGPinKnockdownCount, string.Empty);
            iTween.PunchScale(GPFrameText.gameObject, (new Hashtable
            {
                {
                    "amount",
                    new Vector3(multiplier, multiplier, multiplier)
                },
                {
                    "time",
                    1.25f
                }
            }));
            if (multiplier == 3 && framestate == "Strike")
            {
                AchievementMgr.AwardAchievement("spin_x_3", 100f);
            }
            else
            {
                if (multiplier == 2 && framestate == "Strike")
                {
                    AchievementMgr.AwardAchievement("spin_x_2", 100f);
                }
                else
                {
                    if (multiplier == 3 && framestate == "Spare")
                    {
                        AchievementMgr.AwardAchievement("spin_spare_3X", 100f);
                    }
                    else
                    {
                        if (multiplier == 2 && framestate == "Spare")
                        {
                            AchievementMgr.AwardAchievement("spin_spare_2X", 100f);
                        }
                    }
                }
            }
        }
        CloseMeter();
    }

    /// <summary>
    /// Raises the frame's golden-pin figure when PinSetup's quick check is higher than what is
    /// shown; it never lowers it.
    /// </summary>
    public virtual void DoFastScoreGP()
    {
        int shown = UnityBuiltins.parseInt(GPFrameText.Text);
        int quickCount = PinSetup.QuickGPCheck();
        if (quickCount > shown)
        {
            GPFrameText.Text = RuntimeServices.op_Addition(quickCount, string.Empty);
            iTween.PunchScale(GPFrameText.gameObject, (new Hashtable
            {
                {
                    "amount",
                    new Vector3(1.1f, 1.1f, 1.1f)
                },
                {
                    "time",
                    1.25f
                }
            }));
        }
    }

    /// <summary>
    /// Weights the golden pins knocked down by the frame result: a strike multiplies by 10, a spare
    /// by 5, anything else by 1, e.g. 3 golden pins on a spare give 15. Nothing is added to the
    /// player's total here; ScoreSpinGP does that.
    /// </summary>
    public virtual void ScoreGoldenPins(string framestate)
    {
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ScoreGoldenPins ", framestate), " "), LastPinKnockdownCount));
        int multiplier = 1;
        if (framestate == "Strike")
        {
            multiplier *= 10;
        }
        else
        {
            if (framestate == "Spare")
            {
                multiplier *= 5;
            }
        }
        Debug.Log(RuntimeServices.op_Addition("Frame Multiplier ", multiplier));
        LastGPinKnockdownCount = PinSetup.GoldPinsKnockedDown() * multiplier;
        // The text only punches when the value changes.
        if (GPFrameText.Text != RuntimeServices.op_Addition(LastGPinKnockdownCount, string.Empty))
        {
            GPFrameText.Text = RuntimeServices.op_Addition(LastGPinKnockdownCount, string.Empty);
            iTween.PunchScale(GPFrameText.gameObject, (new Hashtable
            {
                {
                    "amount",
                    new Vector3(2f, 2f, 2f)
                },
                {
                    "time",
                    1.25f
                }
            }));
        }
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("ScoreGoldenPins ", PinSetup.GoldPinsKnockedDown()), " Bonus "), LastGPinKnockdownCount), " NewTotal: "), PlayerData[CurrentPlayer].GoldenPins));
    }

    /// <summary>
    /// Polls input and the scoring timers each frame.
    /// </summary>
    public virtual void Update()
    {
        // In GameOver and Menu only the display ball turns, at 7 degrees per second of game time.
        if (getState() == "GameOver" || getState() == "Menu")
        {
            DisplayBallParent.transform.Rotate(0, Time.deltaTime * 7, 0);
            return;
        }
        if (getState() == "Replay" || getState() == "ScoreCard")
        {
            // Holding the button during a replay or the score card skips ahead: pending invokes
            // (second replay, score card, golden-pin count-up) are cancelled and the frame resets.
            // ResetFrameHelper changes the state, so the skip does not repeat while the button
            // stays down.
            if (Input.GetMouseButton(0))
            {
                Debug.Log("Quick Reset");
                CancelInvoke();
                Message("ResetCameraSettings");
                // The pins are only reset here when the skip comes from the replay.
                if (!CheckPlayerGameOver() && getState() == "Replay")
                {
                    Message("PinsResetFrame");
                }
                ResetFrameHelper();
            }
        }
        // Holding the button during the intro skips to the first roll.
        if (getState() == "Intro" && Input.GetMouseButton(0))
        {
            Debug.Log("Quick Reset");
            CancelInvoke();
            Message("ResetCameraSettings");
            ResetPlayerHelper();
        }
        if (IsGameOver)
        {
            return;
        }
        // No roll is being scored in these states.
        if (getState() == "ResetFrame" || getState() == "ResetPlayer" || getState() == "Ready" || getState() == "Continue")
        {
            return;
        }
        // Camera path: scores once the camera has ended more than eight seconds ago and pin
        // detection is not armed. E.g. CamReachedEnd at t=20 scores on the first update after
        // t=28.
        if (camTimeComplete < Time.time - 8 && camTimeComplete != -1f && !detectPinsOnUpdate)
        {
            // The total pin count is held in LastGPinKnockdownCount only until ScoreGoldenPins
            // replaces it with the weighted golden-pin value.
            LastGPinKnockdownCount = PinSetup.pinsKnockedDown();
            LastPinKnockdownCount = LastGPinKnockdownCount;
            // The card turns the count into a frame state, and setState broadcasts it to the
            // matching handler, which then uses the golden pins scored in the line before.
            string frameState = PlayerData[CurrentPlayer].SetScore(LastGPinKnockdownCount);
            CheckForAchievements();
            ScoreGoldenPins(frameState);
            setState(frameState);
            camTimeComplete = -1f;
            StopBallRollingSound();
        }
        if (!detectPinsOnUpdate)
        {
            return;
        }
        // Pin path: scores once more than four seconds have passed since determineScore.
        if (timeComplete < Time.time - 4 && timeComplete != -1f)
        {
            LastGPinKnockdownCount = PinSetup.pinsKnockedDown();
            if (LastGPinKnockdownCount == 9)
            {
                AchievementMgr.AwardAchievement("miss_2", 100f);
            }
            LastPinKnockdownCount = LastGPinKnockdownCount;
            camTimeComplete = -1f;
            string frameState = PlayerData[CurrentPlayer].SetScore(LastGPinKnockdownCount);
            CheckForAchievements();
            ScoreGoldenPins(frameState);
            setState(frameState);
            StopBallRollingSound();
            detectPinsOnUpdate = false;
        }
    }

    /// <summary>
    /// Stretches the spin plate along negative z by the distance SpinBase sits below y 65, e.g. a
    /// base at -265 gives -330. LateUpdate runs after every Update, so the plate follows wherever
    /// the base was moved this frame.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (!SpinBase)
        {
            return;
        }
        if (SpinBase.transform.localPosition.y == 65)
        {
            Vector3 localScale = SpinPlate.transform.localScale;
            localScale.z = 0f;
            SpinPlate.transform.localScale = localScale;
        }
        else
        {
            Vector3 localScale = SpinPlate.transform.localScale;
            localScale.z = (65 - SpinBase.transform.localPosition.y) * -1;
            SpinPlate.transform.localScale = localScale;
        }
    }

    /// <summary>
    /// Closes the meter and moves the spin panel to local y -185 over half a second.
    /// </summary>
    public virtual void MoveMeterOut()
    {
        CloseMeter();
        iTween.MoveTo(SpinPanel, (new Hashtable
        {
            {
                "islocal",
                true
            },
            {
                "y",
                -185
            },
            {
                "time",
                0.5f
            },
            {
                "easetype",
                "spring"
            }
        }));
    }

    /// <summary>
    /// Moves the spin panel to local y -285 over one second.
    /// </summary>
    public virtual void MoveMeterIn()
    {
        iTween.MoveTo(SpinPanel, (new Hashtable
        {
            {
                "islocal",
                true
            },
            {
                "y",
                -285
            },
            {
                "time",
                1
            },
            {
                "easetype",
                "spring"
            }
        }));
    }

    /// <summary>
    /// Fades the meter out, springs the base back to the rest height 65 that LateUpdate treats as
    /// collapsed, and stops the particle bars half a second later.
    /// </summary>
    public virtual void CloseMeter()
    {
        Invoke("LowerSpinBar", 0.5f);
        iTween.FadeTo(SpinMeter, (new Hashtable
        {
            {
                "alpha",
                0
            },
            {
                "time",
                0.25f
            },
            {
                "easetype",
                "linear"
            }
        }));
        iTween.MoveTo(SpinBase, (new Hashtable
        {
            {
                "islocal",
                true
            },
            {
                "y",
                65
            },
            {
                "time",
                0.5f
            },
            {
                "easetype",
                "spring"
            }
        }));
    }

    /// <summary>
    /// Fades the meter in and springs the base down to y -265, which LateUpdate turns into a plate
    /// depth of 330.
    /// </summary>
    public virtual void OpenMeter()
    {
        iTween.FadeTo(SpinMeter, (new Hashtable
        {
            {
                "alpha",
                1
            },
            {
                "time",
                0.25f
            },
            {
                "easetype",
                "linear"
            }
        }));
        iTween.MoveTo(SpinBase, (new Hashtable
        {
            {
                "islocal",
                true
            },
            {
                "y",
                -265
            },
            {
                "time",
                1
            },
            {
                "easetype",
                "spring"
            }
        }));
    }
}
