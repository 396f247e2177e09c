/*
 * Plays the game through Game.Do lines and checks both the status strings it returns and the lines
 * the stubs print for sounds, animations, quits and scene loads. Each test gets a new instance,
 * whose constructor points Console at a fresh log and begins a fresh game at the main menu. Count
 * then reads that log, so counts cover only the current test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// the game's state is static, as Unity's is: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// each test plays a fresh game from the start's main menu, a line at a time
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    public GameTests() {
        Console.SetOut(log);
        Game.Begin();
    }

    static string Do(string line) => Game.Do(line);
    /// <summary>
    /// Splitting the log on text gives one piece more than there are matches.
    /// </summary>
    int Count(string text) => log.ToString().Split(text).Length - 1;

    [Fact]
    public void MainMenuPlaysAndQuits() {
        Assert.Equal("MainMenu | cursor visible | time 1", Game.Status());
        Assert.StartsWith("Level1 | cursor hidden | time 1 | HUD \"Level 1\" | Player1 active", Do("play"));
        Game.Begin();
        Do("quit");
        Assert.True(Game.quit);
        Assert.Equal(1, Count("Application quit"));
    }

    [Fact]
    public void PlayersRunFacingTheirWayWithFrictionOnTheGroundOnly() {
        Do("play");
        // The 18 and 40 in these tests are the run and jump velocities the assertions expect.
        // Positions stay put because the stub never moves bodies.
        Assert.Contains("Player1 active at (-2, 0) velocity (18, 0) facing right friction 1 | Player2 active at (2, 0) velocity (0, 0)", Do("axis Player1Horizontal 1"));
        Assert.Contains("Player1 active at (-2, 0) velocity (-18, 0) facing left", Do("axis Player1Horizontal -1"));
        Assert.Contains("Player1 active at (-2, 0) velocity (0, 0) facing left", Do("axis Player1Horizontal 0"));
        Assert.Contains("velocity (0, 0) facing left friction 1 | Player2 active at (2, 0) velocity (-18, 0) facing left", Do("axis Player2Horizontal -1"));
        // At y 10 the player is far above the ground box, whose top is at y 0, so friction is
        // expected to drop from 1 to 0.
        Assert.Contains("Player1 active at (0, 10) velocity (0, 0) facing left friction 0", Do("at Player1 0 10"));
    }

    [Fact]
    public void PlayersJumpTwiceInTheAirUntilTheyLand() {
        Do("play");
        Do("at Player1 0 10");
        // Two jumps in the air are accepted and the third leaves velocity 0. Standing at y 0 on
        // the ground makes the next press jump again.
        Assert.Contains("Player1 active at (0, 10) velocity (0, 40)", Do("press Player1Jump"));
        Do("at Player1 0 12");
        Assert.Contains("Player1 active at (0, 12) velocity (0, 40)", Do("press Player1Jump"));
        Do("at Player1 0 14");
        Assert.Contains("Player1 active at (0, 14) velocity (0, 0)", Do("press Player1Jump"));
        Do("at Player1 0 0");
        Assert.Contains("Player1 active at (0, 0) velocity (0, 40) facing right friction 1 | Player2 active at (2, 0) velocity (0, 0)", Do("press Player1Jump"));
    }

    [Fact]
    public void ButtonSwingsTheSawThereAndBack() {
        Do("play");
        // Each accepted line runs two frames, and the saw turns 0.8 degrees a frame: 1.6 after one
        // touch and 3.2 after the next, which does not restart it. wait 2.3 adds 115 frames, more
        // than the 112.5 needed to reach 90.
        Assert.Contains("button down | saw 1.6", Do("touch Button Player1"));
        Assert.Contains("button down | saw 3.2", Do("touch Button Player2"));
        Assert.Contains("button up | saw 90", Do("wait 2.3"));
        Assert.Contains("button down | saw 88.4", Do("touch Button Player2"));
        Assert.Contains("button up | saw 0", Do("wait 2.3"));

        // a saw left at its own angles, 90 to -90, sweeps there too
        Buzzsaw saw = new GameObject("SecondSaw").AddComponent<Buzzsaw>();
        saw.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90f));
        saw.StartRotating();
        Do("wait 0.02");
        // Quaternion.Euler in the stub wraps angles into [0, 360), so one frame from 90 reads 90.8
        // and the end angle -90 reads 270.
        Assert.Equal(90.8f, saw.transform.localRotation.eulerAngles.z, 3);
        Do("wait 4.5");
        Assert.Equal(270f, saw.transform.localRotation.eulerAngles.z, 3);
    }

    [Fact]
    public void PressWhileTheSawSwingsIsIgnored() {
        Do("play");
        Do("touch Button Player1");
        GameManager.Instance.ResetButtonStates();
        // With the saw still swinging, the new press leaves the button up and the saw keeps its
        // course: 3.2 after four frames.
        Assert.Contains("button up | saw 3.2", Do("touch Button Player1"));
    }

    [Fact]
    public void BladeSpins() {
        // The blade turns 7.2 degrees a frame: 14.4 after the two frames of play, then the 25
        // frames of wait 0.5 add 180.
        Assert.Contains("blade 14.4", Do("play"));
        Assert.Contains("blade 194.4", Do("wait 0.5"));
    }

    [Fact]
    public void BladeKillsAndTheLevelLoadsAgain() {
        Do("play");
        Do("at Player2 5 0");
        Assert.Contains("time 0.6 | HUD \"Level 1\" | Player1 active at (-2, 0) velocity (0, 0)", Do("touch Blade Player1"));
        // After the death, run input gives no velocity, and a second touch of the blade adds no
        // second death, as the counts below show.
        Assert.Contains("Player1 active at (-2, 0) velocity (0, 0)", Do("axis Player1Horizontal 1"));
        Do("touch Blade Player1");
        Assert.Contains("time 0.6", Do("wait 1.4"));
        Assert.Equal(0, Count("HUD: animation coverScreen"));
        // The reload comes within the last 15 frames. Player1 runs at once afterwards because
        // loads do not clear Input.axes, which still holds the axis set earlier.
        Assert.Contains("Level1 | cursor hidden | time 1 | HUD \"Level 1\" | Player1 active at (-2, 0) velocity (18, 0) facing right friction 1 | Player2 active at (2, 0)", Do("wait 0.3"));
        Assert.Equal(1, Count("Player1: animation die"));
        Assert.Equal(1, Count("Player1: sound death"));
        Assert.Equal(1, Count("HUD: animation coverScreen"));
        Assert.Equal(2, Count("Scene loaded: Level1"));
    }

    [Fact]
    public void BothPlayersThroughThePortalLoadTheNextLevelThenTheWinScene() {
        Do("play");
        GameManager manager = GameManager.Instance;
        HUD hud = Object.FindObjectOfType<HUD>();
        Assert.Contains("Player1 gone at (-2, 0) velocity (0, 0) facing right friction 1 | Player2 active", Do("touch ExitPortal Player1"));
        // Six frames have run, so the blade reads 43.2, and after Player1's entry the camera
        // follows Player2.
        Assert.Contains("Player2 gone at (2, 0) velocity (0, 0) facing right friction 1 | button up | saw 0 | blade 43.2 | camera Player2", Do("touch ExitPortal Player2"));
        Assert.Equal(2, Count("GameManager: sound portal"));
        Assert.Equal(1, Count("HUD: animation coverScreen"));
        Assert.StartsWith("Level2 | cursor hidden | time 1 | HUD \"Level 2\" | Player1 active", Do("wait 1"));
        // The same GameManager and HUD instances survive the load into Level2 instead of new ones
        // being made.
        Assert.Equal(new[] { manager }, Object.FindObjectsOfType<GameManager>());
        Assert.Equal(new[] { hud }, Object.FindObjectsOfType<HUD>());
        Do("touch ExitPortal Player2");
        Do("touch ExitPortal Player1");
        // WinScene lays out nothing, so only the kept HUD, still showing Level 2, appears.
        Assert.Equal("WinScene | cursor hidden | time 1 | HUD \"Level 2\"", Do("wait 1"));
    }

    [Fact]
    public void OnlyPlayer1EnteringMovesTheCamera() {
        Do("play");
        // After four frames the blade reads 28.8, and Player2 entering alone leaves the camera on
        // Player1.
        Assert.Contains("Player2 gone at (2, 0) velocity (0, 0) facing right friction 1 | button up | saw 0 | blade 28.8 | camera Player1", Do("touch ExitPortal Player2"));
    }

    [Fact]
    public void RestartLoadsTheLevelAgain() {
        Do("play");
        Do("at Player1 3 0");
        Do("touch Button Player1");
        Assert.Contains("Level1 | cursor hidden | time 1 | HUD \"Level 1\" | Player1 active at (-2, 0)", Do("restart"));
        Assert.Contains("button up | saw 0", Game.Status());
        Assert.Equal(3, Count("HUD: animation revealScreen"));
    }
}
