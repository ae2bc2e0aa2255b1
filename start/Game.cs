/*
 * Runs the game as a console loop. The constructor hands BuildTitle and BuildDinner to Engine.Boot
 * as build indexes 0 and 1, and Engine calls one of them at the end of any frame with a load
 * pending. Each build replaces the public fields with the new scene's objects and fills the
 * scripts' private fields through Wire, so a reference taken earlier keeps pointing at the old
 * scene's object. Main reads a line, passes it to Input, runs frames until the game waits for the
 * player, then prints Screen.
 */
using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start. It builds the two scenes in place of Unity's scene files (build index 0: the title;
/// 1: the dinner), fills each script's serialized fields by name as the scene loader does, and plays
/// the player's part from typed lines.
/// </summary>
public class Game
{
    public const string Help =
        "Enter: click the screen | 1, 2: press that answer button | debugAnon, debugTwi, debugClear: tick that toggle | end of input: quit";

    /// <summary>
    /// Wire needs a private SpriteController field named after each entry plus "Sprite", such as
    /// closedSprite; the Sprite given to it carries the bare name.
    /// </summary>
    private static readonly string[] expressions = { "closed", "happy", "seductive", "upset", "angry", "concerned" };

    // Build index of the scene last built, and what the screen and the player reach in it.
    public int scene;
    public SpriteRenderer fadeSprite;
    public AudioSource music;
    public GameObject titleCanvas;
    public AudioSource ambient;
    public GameObject textCanvas, twilightBox, anonBox, buttonCanvas, detector;
    public TMP_Text twilightText, anonText, option1, option2;
    public Button button1, button2;
    public SpriteRenderer twilight;
    public SpriteController spriteCont;
    public TwilightMoodMeter mood;
    public TextBoxController textCont;

    public Game()
    {
        // Boot clears the static world and leaves scene 0 pending, so nothing is built until the
        // first frame runs, and each new Game starts over.
        Engine.Boot(BuildTitle, BuildDinner);
    }

    public static void Main()
    {
        var game = new Game();
        Console.WriteLine(Help);
        // The first frame builds the title; frames then go on until only WaitUntil coroutines
        // remain.
        Engine.RunUntilIdle();
        Console.Write(game.Screen());
        // ReadLine returns null at end of input, which ends the loop and the program.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (!game.Input(line))
            {
                // An unrecognised line runs no frames, so the game is left exactly as it was.
                Console.WriteLine(Help);
                continue;
            }
            Engine.RunUntilIdle();
            Console.Write(game.Screen());
        }
    }

    /// <summary>
    /// Does what one typed line asks; false for a line that asks nothing.
    /// </summary>
    public bool Input(string line)
    {
        // Every case but default returns true even when it does nothing, such as a button number
        // with no choice shown, so Main prints help only for lines outside this set.
        switch (line)
        {
            case "":
                Engine.Click();
                return true;
            case "1":
            case "2":
                // The buttons can only be pressed while their canvas is shown.
                if (scene == 1 && buttonCanvas.activeSelf)
                {
                    (line == "1" ? button1 : button2).onClick.Invoke();
                }
                return true;
            case "debugAnon":
            case "debugTwi":
            case "debugClear":
                if (scene == 1)
                {
                    // The typed line is itself the name of a public TextBoxController field; the
                    // tests show each field cleared again once it has acted.
                    typeof(TextBoxController).GetField(line).SetValue(textCont, true);
                }
                return true;
            default:
                return false;
        }
    }

    public string Screen()
    {
        var s = new StringWriter();
        if (scene == 0)
        {
            if (titleCanvas.activeSelf) { s.WriteLine("[title] click to begin"); }
            // Invariant formatting keeps a dot as separator, and 0.### drops trailing zeros, so a
            // volume of 0.8 prints as 0.8 and an alpha of 1 as 1.
            s.WriteLine(FormattableString.Invariant($"alpha {fadeSprite.color.a:0.###}  music {music.volume:0.###}"));
            return s.ToString();
        }
        // The bracketed name is that of Twilight's current sprite, which the sprites built below
        // take from expressions.
        if (textCanvas.activeSelf && twilightBox.activeSelf) { s.WriteLine($"Twilight ({twilight.sprite.name}): {twilightText.text}"); }
        if (textCanvas.activeSelf && anonBox.activeSelf) { s.WriteLine($"Anon: {anonText.text}"); }
        if (buttonCanvas.activeSelf) { s.WriteLine($"1) {option1.text}\n2) {option2.text}"); }
        s.WriteLine(FormattableString.Invariant(
            $"alpha {fadeSprite.color.a:0.###}  music {music.volume:0.###}  ambient {ambient.volume:0.###}  tension {mood.getTension()}  happy {mood.getHappy()}"));
        return s.ToString();
    }

    private void BuildTitle()
    {
        scene = 0;
        fadeSprite = FadeSprite();
        // The tests see the music rise from near zero to this 0.8 as the title fades in, so this
        // is the level reached.
        music = Audio("Music", 0.8f);
        titleCanvas = new GameObject("Title Canvas");
        Wire(new GameObject("Background").AddComponent<titleClick>(),
            ("titleCanvas", titleCanvas), ("fadeSprite", fadeSprite), ("music", music));
    }

    private void BuildDinner()
    {
        scene = 1;
        fadeSprite = FadeSprite();
        music = Audio("Music", 0.5f);
        ambient = Audio("Ambient", 0.25f);

        textCanvas = new GameObject("Text Box Canvas");
        twilightBox = new GameObject("Twilight Box");
        twilightText = twilightBox.AddComponent<TMP_Text>();
        anonBox = new GameObject("Anon Box");
        anonText = anonBox.AddComponent<TMP_Text>();

        buttonCanvas = new GameObject("Button Canvas");
        button1 = new GameObject("Button 1").AddComponent<Button>();
        option1 = button1.gameObject.AddComponent<TMP_Text>();
        button2 = new GameObject("Button 2").AddComponent<Button>();
        option2 = button2.gameObject.AddComponent<TMP_Text>();

        detector = new GameObject("Click Detector");
        twilight = new GameObject("Twilight").AddComponent<SpriteRenderer>();
        spriteCont = Wire(twilight.gameObject.AddComponent<SpriteController>(), ("spriteRend", twilight));
        foreach (var expression in expressions)
        {
            Wire(spriteCont, (expression + "Sprite", new Sprite(expression)));
        }
        mood = new GameObject("Mood Meter").AddComponent<TwilightMoodMeter>();
        var buttonCont = Wire(new GameObject("Button Controller").AddComponent<ButtonController>(),
            ("option1", option1), ("option2", option2), ("buttonCanvas", buttonCanvas), ("clickDetector", detector));
        // The fade script is made before textCont but wired after it, because each of the two
        // holds the other.
        var fadeScript = new GameObject("Fade Script").AddComponent<fadeSpriteScript>();
        textCont = Wire(new GameObject("Text Box Controller").AddComponent<TextBoxController>(),
            ("twilightBox", twilightBox), ("anonBox", anonBox), ("twilightText", twilightText), ("anonText", anonText),
            ("clickDetector", detector), ("spriteCont", spriteCont), ("fadeScript", fadeScript), ("mood", mood),
            ("buttonCont", buttonCont));
        Wire(fadeScript, ("music", music), ("ambient", ambient), ("canvas", textCanvas), ("fadeSprite", fadeSprite),
            ("textController", textCont), ("clickDetector", detector));
        // The click behaviour lives on the detector object, and Engine.Click reaches only active
        // objects, so hiding the detector blocks clicks while choices show.
        Wire(detector.AddComponent<clickDetector>(), ("textController", textCont));

        // The buttons' OnClick entries.
        button1.onClick.AddListener(() => textCont.clickButton(0));
        // The lambdas read textCont when pressed, so they reach the controller of the latest
        // dinner build; button 1 passes index 0.
        button2.onClick.AddListener(() => textCont.clickButton(1));
    }

    private static SpriteRenderer FadeSprite()
    {
        var sprite = new GameObject("Fade Sprite").AddComponent<SpriteRenderer>();
        // Starts opaque black; the tests see the alpha fall to 0 as a scene fades in and reach 1
        // before the next load.
        sprite.color = new Color(0, 0, 0, 1);
        return sprite;
    }

    private static AudioSource Audio(string name, float volume)
    {
        var source = new GameObject(name).AddComponent<AudioSource>();
        source.volume = volume;
        return source;
    }

    // Fills serialized fields by their names.
    private static T Wire<T>(T script, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // typeof(T) is the declared type, so private fields of a base class are not found; an
            // unknown name makes GetField return null and SetValue throw, which stops the scene
            // build.
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
        }
        return script;
    }
}
