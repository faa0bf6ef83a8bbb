/*
 * Drives one round of the game: a start screen, a timed play phase in which random buttons get
 * haunted and points build up, and a game-over screen. The state is held in currState and changed
 * only through enterState. Each frame, Update advances the timers, checks for an early end,
 * refreshes the two text fields, ties the pseudo buttons to the D-pad, and finally maps gamepad
 * input to press and release calls on the ButtonBehaviour instances. Releasing any mapped gamepad
 * button also advances from the start screen, and from game over after a delay. Both music tracks
 * start playing in Start and are switched only by volume.
 */
using UnityEngine;

using UnityEngine.UI;

/** Behaviour für den GameManager: Game-States, haunting, Buttons (de-)aktivieren, ... */
public class GameManagerBehaviour : MonoBehaviour
{
    public ButtonBehaviour button1;
    public ButtonBehaviour button2;
    public ButtonBehaviour button3;
    public ButtonBehaviour button4;
    public ButtonBehaviour button5;
    public ButtonBehaviour button6;
    public ButtonBehaviour button7;
    public ButtonBehaviour button8;
    public ButtonBehaviour button9;
    public ButtonBehaviour button10;
    public ButtonBehaviour button11;
    public ButtonBehaviour button12;

    public ButtonBehaviour button13;
    public ButtonBehaviour button14;
    public ButtonBehaviour button15;
    public ButtonBehaviour button16;

    public Text topTextfield;
    public Text bottomTextfield;

    public AudioSource menuMusicSound;
    public AudioSource musicSound;


    /// <summary>
    /// This is the chance of one haunting attempt per frame, so the rate depends on the frame rate.
    /// For example, 0.02 at 60 frames per second gives about 1.2 attempts per second.
    /// </summary>
    public float hauntingProbability;

    /// <summary>
    /// hauntedButtons are the twelve buttons that can be haunted and that score. pseudoButtons
    /// mirror the D-pad and are only reset or destroyed.
    /// </summary>
    private ButtonBehaviour[] hauntedButtons;
    private ButtonBehaviour[] pseudoButtons;

    public static string START_STATE = "START_STATE";
    public static string GAME_STATE = "GAME_STATE";
    public static string GAME_OVER_STATE = "GAME_OVER_STATE";

    /// <summary>
    /// Empty until Start, so the first enterState skips the button reset.
    /// </summary>
    private string currState = "";

    private float gameTimer;
    /// <summary>
    /// The play phase ends once gameTimer exceeds 59 s, and the countdown starts at 0:59.
    /// </summary>
    private float gameTime = 59f;
    private float gameOverTimer;
    /// <summary>
    /// Game over must last more than 4 s before a release returns to the start screen.
    /// </summary>
    private float gameOverTime = 4f;

    private float scoreTimer;
    private float scoreTime = 1f;

    private float alternatingTextTimer;
    private float alternatingTextTime = 2f;
    private int alternateText;

    private int overallScore;



    // Start is called before the first frame update
    void Start()
    {
        hauntedButtons = new ButtonBehaviour[] {button1, button2, button3, button4, button5, button6, button7, button8, button9, button10, button11, button12};
        pseudoButtons = new ButtonBehaviour[] {button13, button14, button15, button16};

        // Both tracks start muted and keep playing. enterState only swaps the volumes between
        // them.
        musicSound.volume = 0;
        musicSound.Play();
        menuMusicSound.volume = 0;
        menuMusicSound.Play();
        
        enterState(GameManagerBehaviour.START_STATE);
    }

    // Update is called once per frame
    void Update()
    {
        if(currState == GameManagerBehaviour.GAME_STATE) {
            // Haunting-Buttons
            if(Random.value < hauntingProbability) {
                // Scales Random.value by 12 and floors it. For example, 0.3 gives 3.6, which is
                // index 3, button4. A haunt on a button not in DEFAULT is ignored, so that attempt
                // is lost.
                int randomButtonIndex = Mathf.FloorToInt(Random.value * hauntedButtons.Length);
                hauntedButtons[randomButtonIndex].haunt();
            }
            
            // Timer
            gameTimer += Time.deltaTime;
            if(gameTimer > gameTime) {
                enterState(GameManagerBehaviour.GAME_OVER_STATE);
            }
            
            // Score
            scoreTimer += Time.deltaTime;
            // Adds the summed button scores once per elapsed second. Resetting the timer to 0
            // drops any overshoot past 1 s.
            if(scoreTimer > scoreTime) {
                overallScore += calculateScore();
                scoreTimer = 0;
            }
        }
        else if (currState == GameManagerBehaviour.GAME_OVER_STATE) {
             gameOverTimer += Time.deltaTime;
        }

        // Runs in every state, but it only acts during GAME_STATE.
        checkGameOver();
        updateScreens();

        // doButtonInputs runs last, so a state change it triggers is seen by the rest of Update on
        // the next frame.
        checkDPad();

        doButtonInputs();
    }

    /// <summary>
    /// Each gamepad button drives one haunted button, and each D-pad direction also drives one
    /// pseudo button. Every release also calls advanceScreen, so any mapped button can start the
    /// game.
    /// </summary>
    private void doButtonInputs() {
         // Controller-Buttons
        if(Input.GetButtonDown("GamepadButtonA")) {
            button1.press();
            
        }
        if(Input.GetButtonUp("GamepadButtonA")) {
            button1.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonB")) {
            button2.press();
        }
        if(Input.GetButtonUp("GamepadButtonB")) {
            button2.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonX")) {
            button3.press();
        }
        if(Input.GetButtonUp("GamepadButtonX")) {
            button3.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonY")) {
            button4.press();
        }
        if(Input.GetButtonUp("GamepadButtonY")) {
            button4.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonBack")) {
            button5.press();
        }
        if(Input.GetButtonUp("GamepadButtonBack")) {
            button5.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonStart")) {
            button6.press();
        }
        if(Input.GetButtonUp("GamepadButtonStart")) {
            button6.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonShoulderLeft")) {
            button7.press();
        }
        if(Input.GetButtonUp("GamepadButtonShoulderLeft")) {
            button7.release();
            advanceScreen();
        }
        if(Input.GetButtonDown("GamepadButtonShoulderRight")) {
            button8.press();
        }
        if(Input.GetButtonUp("GamepadButtonShoulderRight")) {
            button8.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonDpadUp")) {
            button9.press();
            button13.press();
        }
        if(Input.GetButtonUp("GamepadButtonDpadUp")) {
            button9.release();
            button13.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonDpadDown")) {
            button10.press();
            button14.press();
        }
        if(Input.GetButtonUp("GamepadButtonDpadDown")) {
            button10.release();
            button14.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonDpadLeft")) {
            button11.press();
            button15.press();
        }
        if(Input.GetButtonUp("GamepadButtonDpadLeft")) {
            button11.release();
            button15.release();
            advanceScreen();
        }

        if(Input.GetButtonDown("GamepadButtonDpadRight")) {
            button12.press();
            button16.press();
        }
        if(Input.GetButtonUp("GamepadButtonDpadRight")) {
            button12.release();
            button16.release();
            advanceScreen();
        }

    }

    private void enterState(string newState) {
        // Checks the old state before currState is overwritten at the end. Leaving GAME_OVER,
        // which happens only towards START, therefore resets all sixteen buttons, destroyed ones
        // included.
        if(currState == GameManagerBehaviour.GAME_OVER_STATE) {
            // Back to Start-Screen -> Buttons resetten
            for(int i=0; i < hauntedButtons.Length; i++) {
                hauntedButtons[i].remoteReset();
            }
            for(int i=0; i < pseudoButtons.Length; i++) {
                pseudoButtons[i].remoteReset();
            }
        }

        if(newState == GameManagerBehaviour.START_STATE) {
            // The round's score and timer are cleared only here, so a new game always passes
            // through the start screen.
            overallScore = 0;
            gameTimer = 0;
            topTextfield.text = "OUT OF CONTROLLER";
            bottomTextfield.text = "KEEP YOUR GAMEPAD ALIVE FOR 1 MINUTE";
            
            musicSound.volume = 0;
            menuMusicSound.volume = 1;
        } else if (newState == GameManagerBehaviour.GAME_STATE) {
            topTextfield.text = "";
            // Shows 0:59 on entry, since gameTimer was zeroed on the start screen.
            bottomTextfield.text = "0:" + Mathf.RoundToInt(gameTime - gameTimer);
            
            musicSound.volume = 1;
            menuMusicSound.volume = 0;
        } else if (newState == GameManagerBehaviour.GAME_OVER_STATE) {
            alternateText = 0;
            topTextfield.text = "GAME OVER";
            bottomTextfield.text = "SCORE: " + overallScore;
            
            gameOverTimer = 0;
            
            musicSound.volume = 0;
            menuMusicSound.volume = 1;
        }


        currState = newState;
    }

    private void checkGameOver() {
        // ist ein Button noch fehlerhaft (Punkte) und nicht kaputt, ist das Game nicht over
        bool allButtonsDestroyed = true;
        for(int i=0; i < hauntedButtons.Length; i++) {
            if(hauntedButtons[i].score > 0 && hauntedButtons[i].getCurrState() != ButtonBehaviour.DESTROYED_STATE) {
                allButtonsDestroyed = false;
            }
        }

        // Only ends a running game; the other states are left alone.
        if(allButtonsDestroyed && currState == GameManagerBehaviour.GAME_STATE) {
            enterState(GameManagerBehaviour.GAME_OVER_STATE);
        }
    }

    private void updateScreens() {
        if(currState == GameManagerBehaviour.GAME_STATE) {
            // Display Timer: show one digit with two zeros etc
            if(Mathf.RoundToInt(gameTime - gameTimer) > 9) {
                bottomTextfield.text = "0:" + Mathf.RoundToInt(gameTime - gameTimer);
            } else {
                bottomTextfield.text = "0:0" + Mathf.RoundToInt(gameTime - gameTimer);
            }
        } else if (currState == GameManagerBehaviour.GAME_OVER_STATE) {

            // alternate text
            alternatingTextTimer += Time.deltaTime;
            // Cycles every 2 s through the score, two credit lines and the replay prompt. The
            // first step shows the score again, because enterState already displayed it with
            // alternateText at 0.
            if(alternatingTextTimer > alternatingTextTime) {
                alternatingTextTimer = 0;

                if(alternateText == 0) {
                    alternateText ++;
                    bottomTextfield.text = "SCORE: " + overallScore;
                } else if (alternateText == 1) {
                    alternateText ++;
                    bottomTextfield.text = "GAME: JANE DOE";
                } else if (alternateText == 2) {
                    alternateText ++;
                    bottomTextfield.text = "MUSIC: JOHN ROE";
                } else if (alternateText == 3) {
                    alternateText = 0;
                    bottomTextfield.text = "PRESS BUTTON TO PLAY AGAIN";
                }
            }
        }
    }

    /// <summary>
    /// Sums every positive button score whatever the button's state, so destroyed buttons keep
    /// adding points.
    /// </summary>
    private int calculateScore() {
        int score = 0;
        for(int i=0; i < hauntedButtons.Length; i++) {
            if(hauntedButtons[i].score > 0) {
                score += hauntedButtons[i].score;
            }
        }
        return score;
    }

    // Was passiert, wenn der Dpad kaputt geht? Dann können auch die Pseudo-Buttons nicht mehr gedrückt werden
    private void checkDPad() {
        // Checked every frame in every state. Once any D-pad button is destroyed, all four pseudo
        // buttons are put into DESTROYED again each frame until the reset on leaving game over.
        if (button9.getCurrState() == ButtonBehaviour.DESTROYED_STATE || button10.getCurrState() == ButtonBehaviour.DESTROYED_STATE ||
            button11.getCurrState() == ButtonBehaviour.DESTROYED_STATE || button12.getCurrState() == ButtonBehaviour.DESTROYED_STATE) {
            
            button13.remoteDestroy();
            button14.remoteDestroy();
            button15.remoteDestroy();
            button16.remoteDestroy();
        } 
    }

    // start-Screen: wenn eins der release-Events gefeuert wurde -> nächster Screen
    // Game-Over-Screen: wenn gameOverTimer > GameOverTime -> zurück auf Titel-Screen
    private void advanceScreen() {
        // Releases during GAME_STATE do nothing here.
        if(currState == GameManagerBehaviour.START_STATE) {
            enterState(GameManagerBehaviour.GAME_STATE);
        } else if (currState == GameManagerBehaviour.GAME_OVER_STATE && gameOverTimer > gameOverTime) {
            enterState(GameManagerBehaviour.START_STATE);
        }
    }

}
