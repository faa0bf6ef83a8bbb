/*
 * Runs the game the way the example does: each test builds a Scene, which calls Start, then feeds
 * it typed commands, each running one or more frames of 1/60 s. The tests check the text fields,
 * the sprite each button shows and the sounds that the Scene writes to its output. Buttons 1 to 12
 * follow the inputs in Scene.inputs, and 13 to 16 are the pseudo buttons. Most tests begin with
 * StartRound and then force hauntings with haunt(), so that chance plays no part.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// The jobs of the game, run as the example runs them: its scene, Start, then Update each frame on typed input.
public class GameTests
{
    /// <summary>
    /// Collects the Scene's printed screens and sounds; Sounds() empties it.
    /// </summary>
    private StringWriter output = new StringWriter();
    private Scene scene;

    public GameTests()
    {
        scene = new Scene(output);
    }

    private string Top => scene.gameManager.topTextfield.text;
    private string Bottom => scene.gameManager.bottomTextfield.text;

    private void Play(params string[] lines)
    {
        foreach(string line in lines) {
            scene.Command(line);
        }
    }

    /// <summary>
    /// Takes a button number from 1 to 16, as the printed screen numbers them.
    /// </summary>
    private string Shows(int button)
    {
        return scene.Shows(scene.buttons[button - 1]);
    }

    // the sounds played since the last call
    private string[] Sounds()
    {
        // Substring(7) drops the "sound: " prefix, and Trim removes a '\r' left behind when lines
        // end in "\r\n".
        string[] sounds = output.ToString().Split('\n').Where(line => line.StartsWith("sound: ")).Select(line => line.Substring(7).Trim()).ToArray();
        // Clearing the buffer makes the next call see only the sounds played after this one.
        output.GetStringBuilder().Clear();
        return sounds;
    }

    // a round in which nothing is haunted by chance
    private void StartRound()
    {
        // This is set before the release of A, which starts the round, so no frame of the round
        // can haunt by chance.
        scene.gameManager.hauntingProbability = 0;
        Play("down A", "up A");
        // Discards the sounds of the starting press and release.
        Sounds();
    }

    [Fact]
    public void TitleScreen()
    {
        string buttons = string.Concat(Enumerable.Range(1, scene.buttons.Length).Select(button => " " + button + ":default"));
        // The constructor prints one screen and no sound, so the output holds only that line.
        Assert.Equal("screen: \"OUT OF CONTROLLER\" \"KEEP YOUR GAMEPAD ALIVE FOR 1 MINUTE\" music: menuMusic buttons:" + buttons, output.ToString().Trim());
    }

    [Fact]
    public void GamepadButtons()
    {
        StartRound();
        for(int i = 0; i < Scene.inputs.Length; i++) {
            Play("down " + Scene.inputs[i]);
            Assert.Equal("pressed", Shows(i + 1));
            // A D-pad input (i from 8 to 11) must also press pseudo button i + 5, that is 13 to
            // 16; any other input must leave button 13 at default.
            Assert.Equal(i >= 8 ? "pressed" : "default", Shows(i >= 8 ? i + 5 : 13));
            Assert.Equal(new[] {"pressed"}, Sounds());
            Play("up " + Scene.inputs[i]);
            Assert.All(Enumerable.Range(1, scene.buttons.Length), button => Assert.Equal("default", Shows(button)));
            Assert.Equal(new[] {"released"}, Sounds());
        }
    }

    [Fact]
    public void ReleaseOfAnyInputStartsTheRound()
    {
        foreach(string input in Scene.inputs) {
            // A fresh Scene for each input, so that each check starts on the title screen.
            scene = new Scene(output = new StringWriter());
            Play("down " + input);
            Assert.Equal("OUT OF CONTROLLER", Top);
            Play("up " + input);
            Assert.Contains("screen: \"\" \"0:59\" music: music buttons:", output.ToString());
        }
    }

    [Fact]
    public void Haunting()
    {
        StartRound();
        scene.gameManager.hauntingProbability = 1;
        // 0.02 s is RoundToInt(1.2) = 1 frame, so with probability 1 exactly one button must be
        // haunted, and it must not be a pseudo button.
        Play("wait 0.02");
        Assert.InRange(Enumerable.Range(1, scene.buttons.Length).Single(button => Shows(button) == "haunted"), 1, Scene.inputs.Length);
        Assert.Equal(new[] {"haunted"}, Sounds());
    }

    [Fact]
    public void HauntingLeavesPressedAndDestroyedButtonsAlone()
    {
        StartRound();
        scene.buttons[1].haunt();
        // 3.1 s lets the haunted button 2 be destroyed before A is held down.
        Play("wait 3.1", "down A");
        Sounds();
        scene.buttons[0].haunt();
        scene.buttons[1].haunt();
        Assert.Equal(("pressed", "destroyed"), (Shows(1), Shows(2)));
        Assert.Empty(Sounds());
    }

    [Fact]
    public void SavingAButton()
    {
        StartRound();
        scene.buttons[3].haunt();
        Sounds();
        Play("down Y");
        Assert.Equal("hauntedPressed", Shows(4));
        Assert.Equal(new[] {"hauntedPressed"}, Sounds());
        // 0.45 s is 27 frames and 0.1 s is 6 more, which places the change to retreat between
        // those two checks.
        Play("wait 0.45");
        Assert.Equal("hauntedPressed", Shows(4));
        Play("wait 0.1");
        Assert.Equal("retreat", Shows(4));
        Assert.Equal(new[] {"retreat"}, Sounds());
        Play("up Y", "wait 0.4");
        Assert.Equal("retreat", Shows(4));
        Play("wait 0.1");
        Assert.Equal("default", Shows(4));
        Assert.Empty(Sounds());
    }

    [Fact]
    public void Destruction()
    {
        StartRound();
        scene.buttons[9].haunt();
        Sounds();
        Play("wait 2.9");
        Assert.Equal("haunted", Shows(10));
        Play("wait 0.2");
        Assert.Equal("destroyed", Shows(10));
        Assert.Equal(new[] {"destroyed"}, Sounds());
        // Destroying a D-pad input also destroys all four pseudo buttons.
        Assert.All(new[] {13, 14, 15, 16}, button => Assert.Equal("destroyed", Shows(button)));
        // After the release of DpadDown, DpadUp still presses its own button but not the destroyed
        // pseudo button 13.
        Play("down DpadDown", "up DpadDown", "down DpadUp");
        Assert.Equal(("destroyed", "pressed", "destroyed"), (Shows(10), Shows(9), Shows(13)));
        Assert.Equal(new[] {"pressed"}, Sounds());
    }

    [Fact]
    public void ButtonsOffTheDpadLeaveThePseudoButtonsWhole()
    {
        StartRound();
        for(int i = 0; i < 8; i++) {
            scene.buttons[i].haunt();
        }
        Play("wait 3.1");
        Assert.All(Enumerable.Range(1, scene.buttons.Length), button => Assert.Equal(button <= 8 ? "destroyed" : "default", Shows(button)));
    }

    [Fact]
    public void Countdown()
    {
        StartRound();
        List<string> shown = new List<string> {Bottom};
        while(Top == "") {
            // Each wait is one frame, so every change of the bottom text is recorded until the top
            // text is set at game over.
            Play("wait 0.02");
            if(Top == "" && Bottom != shown.Last()) {
                shown.Add(Bottom);
            }
        }
        Assert.Equal(Enumerable.Range(0, 60).Reverse().Select(seconds => seconds > 9 ? "0:" + seconds : "0:0" + seconds), shown);
    }

    // also the game over as soon as every button with a positive score is destroyed, which leaves them destroyed
    [Fact]
    public void Score()
    {
        StartRound();
        foreach(ButtonBehaviour button in scene.buttons) {
            button.score = 0;
        }
        scene.buttons[0].score = 2;
        scene.buttons[1].score = -3;
        // With only button 1 scoring positively, destroying it has to end the game; the scores of
        // 2 and -3 must add up to 10.
        Play("wait 2.5");
        scene.buttons[0].haunt();
        Play("wait 2.9");
        Assert.Equal("", Top);
        Play("wait 0.2");
        Assert.Equal(("GAME OVER", "SCORE: 10"), (Top, Bottom));
        Play("wait 0.1");
        Assert.Equal("destroyed", Shows(1));
    }

    [Fact]
    public void GameOver()
    {
        StartRound();
        // 58.9 s followed by 0.2 s puts the end of the minute between the two checks.
        Play("wait 58.9");
        Assert.Equal("", Top);
        Play("wait 0.2");
        Assert.Equal(("GAME OVER", "SCORE: 696"), (Top, Bottom));
        Assert.Equal((0f, 1f), (scene.gameManager.musicSound.volume, scene.gameManager.menuMusicSound.volume));
        List<string> shown = new List<string>();
        Play("wait 1");
        // Samples the bottom text every 2 s to check the order in which the game over texts cycle.
        for(int i = 0; i < 6; i++) {
            shown.Add(Bottom);
            Play("wait 2");
        }
        Assert.Equal(new[] {"SCORE: 696", "SCORE: 696", "GAME: JANE DOE", "MUSIC: JOHN ROE", "PRESS BUTTON TO PLAY AGAIN", "SCORE: 696"}, shown);
    }

    [Fact]
    public void PlayAgain()
    {
        StartRound();
        Play("wait 57");
        scene.buttons[8].haunt();
        Play("wait 2.1");
        Assert.Equal("GAME OVER", Top);
        string score = Bottom;
        Play("wait 3.5", "down A", "up A");
        // A press 3.5 s into the game over still leaves the game over screen with its destroyed
        // buttons.
        Assert.Equal(("GAME OVER", "destroyed", "destroyed"), (Top, Shows(9), Shows(13)));
        Play("wait 0.6", "down A", "up A");
        Assert.Equal(("OUT OF CONTROLLER", "KEEP YOUR GAMEPAD ALIVE FOR 1 MINUTE"), (Top, Bottom));
        Assert.All(Enumerable.Range(1, scene.buttons.Length), button => Assert.Equal("default", Shows(button)));
        Play("down A", "up A");
        Assert.Equal("0:59", Bottom);
        // The second round runs without hauntings, just as the first did apart from button 9, and
        // it must end with the same score as the first.
        Play("wait 59.1");
        Assert.Equal(("GAME OVER", score), (Top, Bottom));
    }
}
