/*
 * Runs the state machine for one on-screen button. The game manager calls haunt, press and
 * release, Update moves the timed states forward, and enterState shows exactly one of six sprites
 * and records the state. A haunted button that is pressed recovers through a retreat phase back to
 * default. One left haunted too long becomes destroyed, and only remoteReset brings it back. When
 * isPseudoButton is set, sounds are skipped but the states change in the same way.
 */
using UnityEngine;

/** Behaviour zu einem einzelnen Button */
public class ButtonBehaviour : MonoBehaviour
{
    public AudioSource releasedSound;
    public AudioSource pressedSound;

    public AudioSource hauntedSound;
    public AudioSource hauntedPressedSound;
    public AudioSource retreatSound;
    public AudioSource destroyedSound;

    public GameObject defaultSprite;
    public GameObject pressedSprite;
    public GameObject hauntedSprite;
    public GameObject hauntedPressedSprite;
    public GameObject retreatSprite;
    public GameObject destroyedSprite;

    /// <summary>
    /// Filled in Start in the same order as the sprite fields. enterState hides every entry, so
    /// each sprite field must reference an object.
    /// </summary>
    private GameObject[] allSprites;
    
    public static string DEFAULT_STATE = "DEFAULT_STATE";
    public static string PRESSED_STATE = "PRESSED_STATE";
    public static string HAUNTED_STATE = "HAUNTED_STATE";
    public static string HAUNTED_PRESSED_STATE = "HAUNTED_PRESSED_STATE";
    public static string RETREAT_STATE = "RETREAT_STATE";
    public static string DESTROYED_STATE = "DESTROYED_STATE";

    private string currState = ButtonBehaviour.DEFAULT_STATE;
    
    /// <summary>
    /// Used for both the haunted-pressed wait and the retreat wait, so a rescue takes just over 0.5
    /// s plus 0.5 s from press to default.
    /// </summary>
    private float timeToRetreat = 0.5f;
    private float timeToDefault = 0.5f;
    /// <summary>
    /// A haunted button not pressed within 3 s is destroyed.
    /// </summary>
    private float timeToDestroyed = 3f;

    private float standardVolume = 0.5f;

    /// <summary>
    /// Each timer counts the seconds spent in its state and is zeroed by enterState on entry, so
    /// every haunting or press starts a fresh count.
    /// </summary>
    private float hauntedPressedTimer;
    private float retreatTimer;
    private float destroyedTimer;

    public bool isPseudoButton;

    public int score;
    
    
    // Start is called before the first frame update
    void Start()
    {
        allSprites = new GameObject[] {defaultSprite, pressedSprite, hauntedSprite, hauntedPressedSprite, retreatSprite, destroyedSprite};
        enterState(ButtonBehaviour.DEFAULT_STATE);
    }

    // Update is called once per frame
    void Update()
    {
        // The timers use a strict >, so a state lasts at least its full time and is left on the
        // first frame past it. For example, with 0.2 s frames, HAUNTED_PRESSED is left on the
        // third frame (0.6 s).
        if(currState == ButtonBehaviour.HAUNTED_PRESSED_STATE) {
            hauntedPressedTimer += Time.deltaTime;
            if(hauntedPressedTimer > timeToRetreat) {
                if(!isPseudoButton) {
                    retreatSound.PlayOneShot(retreatSound.clip, standardVolume);
                }
                enterState(ButtonBehaviour.RETREAT_STATE);
            }
        }
        else if(currState == ButtonBehaviour.RETREAT_STATE) {
            retreatTimer += Time.deltaTime;
            if(retreatTimer > timeToRetreat) {
                enterState(ButtonBehaviour.DEFAULT_STATE);
            }
        }
        else if(currState == ButtonBehaviour.HAUNTED_STATE) {
            //Timer für Destroyed-Zustand
            destroyedTimer += Time.deltaTime;
            // DESTROYED is not handled here, so it lasts until remoteReset is called.
            if(destroyedTimer > timeToDestroyed) {
                enterState(ButtonBehaviour.DESTROYED_STATE);

            }
 
        }
    }

    /// <summary>
    /// Only a button in DEFAULT can be haunted. Calls in any other state, including while it is
    /// pressed, are ignored.
    /// </summary>
    public void haunt() {
        if(currState == ButtonBehaviour.DEFAULT_STATE) {
            if(!isPseudoButton) {
                hauntedSound.PlayOneShot(hauntedSound.clip, standardVolume);
            }
            enterState(ButtonBehaviour.HAUNTED_STATE);
        }
    }

    /// <summary>
    /// Pressing a haunted button starts the rescue. Pressing in any state other than DEFAULT or
    /// HAUNTED does nothing.
    /// </summary>
    public void press() {
        if(currState == ButtonBehaviour.DEFAULT_STATE) {
            if(!isPseudoButton) {
                pressedSound.PlayOneShot(pressedSound.clip, standardVolume);
            }
            enterState(ButtonBehaviour.PRESSED_STATE);
        }
        else if(currState == ButtonBehaviour.HAUNTED_STATE) {
            if(!isPseudoButton) {
                hauntedPressedSound.PlayOneShot(hauntedPressedSound.clip, standardVolume);
            }
            enterState(ButtonBehaviour.HAUNTED_PRESSED_STATE);
        }
    }

    /// <summary>
    /// Only PRESSED returns to DEFAULT on release. Releasing a haunted-pressed button has no
    /// effect, since its recovery is timed in Update.
    /// </summary>
    public void release() {
        if(currState == ButtonBehaviour.PRESSED_STATE) {
            if(!isPseudoButton) {
                releasedSound.PlayOneShot(releasedSound.clip, standardVolume);
            }
            enterState(ButtonBehaviour.DEFAULT_STATE);
        }
    }


    /// <summary>
    /// Hides every sprite before showing the one for newState, so exactly one is visible. A string
    /// that matches no state leaves all of them hidden. currState is assigned last.
    /// </summary>
    private void enterState(string newState) {
        foreach (GameObject sprite in allSprites)
        {
            sprite.SetActive(false);
        }

        if(newState == ButtonBehaviour.DEFAULT_STATE) {
            defaultSprite.SetActive(true);
        } else if (newState == ButtonBehaviour.PRESSED_STATE) {
            pressedSprite.SetActive(true);
        } else if (newState == ButtonBehaviour.HAUNTED_STATE) {
            destroyedTimer = 0;
            hauntedSprite.SetActive(true);
        } else if (newState == ButtonBehaviour.HAUNTED_PRESSED_STATE) {
            hauntedPressedSprite.SetActive(true);
            hauntedPressedTimer = 0;
        } else if (newState == ButtonBehaviour.RETREAT_STATE) {
            retreatSprite.SetActive(true);
            retreatTimer = 0;
        } else if (newState == ButtonBehaviour.DESTROYED_STATE) {
            if(!isPseudoButton) {
                retreatSound.PlayOneShot(destroyedSound.clip, standardVolume);
            }
            destroyedSprite.SetActive(true);
        }

        currState = newState;
    }

    public string getCurrState() {
        return currState;
    }

    /// <summary>
    /// Enters DESTROYED from any state, even when already destroyed. This re-shows the sprite and,
    /// for a non-pseudo button, replays the sound.
    /// </summary>
    public void remoteDestroy() {
        enterState(ButtonBehaviour.DESTROYED_STATE);
    }

    /// <summary>
    /// Returns to DEFAULT from any state, including DESTROYED.
    /// </summary>
    public void remoteReset() {
        enterState(ButtonBehaviour.DEFAULT_STATE);
    }
}
