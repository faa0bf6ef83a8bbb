// The engine's part for OUT OF CONTROLLER: the scene that Unity would load, Start and then Update on every
// behaviour each frame, the gamepad from typed commands, and the screen and the sounds printed.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    // what follows "GamepadButton" in the inputs that the game reads, in the order of button1 ... button12
    public static readonly string[] inputs = {"A", "B", "X", "Y", "Back", "Start", "ShoulderLeft", "ShoulderRight", "DpadUp", "DpadDown", "DpadLeft", "DpadRight"};
    private static readonly string[] sprites = {"default", "pressed", "haunted", "hauntedPressed", "retreat", "destroyed"};
    private static readonly string[] sounds = {"released", "pressed", "haunted", "hauntedPressed", "retreat", "destroyed"};

    public GameManagerBehaviour gameManager = new GameManagerBehaviour();
    public ButtonBehaviour[] buttons = new ButtonBehaviour[16];

    private MonoBehaviour[] behaviours;
    private TextWriter output;
    private string screen;

    public Scene(TextWriter output)
    {
        this.output = output;
        for(int i = 0; i < buttons.Length; i++) {
            buttons[i] = new ButtonBehaviour();
            foreach(string sprite in sprites) {
                // Each sprite is its own object named after it, and Shows reports that name.
                Set(buttons[i], sprite + "Sprite", new GameObject(sprite));
            }
            // Only buttons 1 to 12 have an input; 13 to 16 get no sounds and no score.
            if(i < inputs.Length) {
                foreach(string sound in sounds) {
                    Set(buttons[i], sound + "Sound", Source(sound));
                }
                buttons[i].score = 1;
            } else {
                buttons[i].isPseudoButton = true;
            }
            // Set throws unless fields button1 to button16 all exist.
            Set(gameManager, "button" + (i + 1), buttons[i]);
        }
        gameManager.topTextfield = new Text();
        gameManager.bottomTextfield = new Text();
        gameManager.menuMusicSound = Source("menuMusic");
        gameManager.musicSound = Source("music");
        gameManager.hauntingProbability = 0.01f;

        // The game manager goes first, so it updates before the buttons each frame.
        behaviours = buttons.Prepend<MonoBehaviour>(gameManager).ToArray();
        // Hooked before Start, so sounds played there are printed.
        AudioSource.played = clip => output.WriteLine("sound: " + clip.name);
        Time.deltaTime = 1 / 60f;
        Call("Start");
        Show();
    }

    // one typed line: "down NAME" or "up NAME" runs a frame with that input, "wait SECONDS" runs frames without
    public void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if(words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds)) {
            // 0.5 s gives RoundToInt(0.5 / (1/60)) = 30 frames; under half a frame gives none.
            for(int frames = Mathf.RoundToInt(seconds / Time.deltaTime); frames > 0; frames--) {
                Frame(null, null);
            }
        } else if(words.Length == 2 && words[0] == "down" && inputs.Contains(words[1])) {
            // Each command is one frame, with at most one input down or up.
            Frame("GamepadButton" + words[1], null);
        } else if(words.Length == 2 && words[0] == "up" && inputs.Contains(words[1])) {
            Frame(null, "GamepadButton" + words[1]);
        } else {
            output.WriteLine("skipped: " + line);
        }
    }

    // the name of the sprite that the button shows
    public string Shows(ButtonBehaviour button)
    {
        // Throws if no sprite is active; among several, the first in sprites order wins.
        return sprites.Select(sprite => (GameObject)button.GetType().GetField(sprite + "Sprite").GetValue(button)).First(sprite => sprite.activeSelf).name;
    }

    private void Frame(string buttonDown, string buttonUp)
    {
        // Both are reset each frame, so an input counts only in its own frame.
        Input.buttonDown = buttonDown;
        Input.buttonUp = buttonUp;
        Call("Update");
        Show();
    }

    // as the engine calls them: by name, whatever their access
    private void Call(string method)
    {
        foreach(MonoBehaviour behaviour in behaviours) {
            // A behaviour without the method makes this throw.
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(behaviour, null);
        }
    }

    private void Show()
    {
        AudioSource[] musics = {gameManager.menuMusicSound, gameManager.musicSound};
        string now = "screen: \"" + gameManager.topTextfield.text + "\" \"" + gameManager.bottomTextfield.text + "\" music:"
            + string.Concat(musics.Where(music => music.isPlaying && music.volume > 0).Select(music => " " + music.clip.name))
            + " buttons:" + string.Concat(buttons.Select((button, i) => " " + (i + 1) + ":" + Shows(button)));
        // Printed only on change, so a wait prints only the frames that change the screen.
        if(now != screen) {
            output.WriteLine(screen = now);
        }
    }

    private static void Set(MonoBehaviour behaviour, string field, object value)
    {
        behaviour.GetType().GetField(field).SetValue(behaviour, value);
    }

    private static AudioSource Source(string clip)
    {
        return new AudioSource {clip = new AudioClip {name = clip}};
    }
}
