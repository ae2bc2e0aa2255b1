/*
 * Runs a branching dialogue as a chain of coroutines. begin starts the opening exchange, and each
 * exchange ends by calling startRandomScene. That method draws an unplayed scene at random until
 * three counted scenes have run, then plays the closing scene, which fades out. Most steps show
 * one line in either Twilight's or Anon's box, which the speech setters keep mutually exclusive,
 * then wait on getCont until clicked or clickButton raises contBool, and lower it again at once.
 * At a choice, the button controller shows two answers; clickButton stores the pressed index in
 * option, which the scene reads to pick a branch, move the mood meter by fixed amounts and change
 * the sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextBoxController : MonoBehaviour
{
    /// <summary>
    /// These flags mirror the active state this class gives each box. clearTextBoxes trusts them
    /// and skips SetActive on a box whose flag is false, so they must change together with every
    /// SetActive call made here.
    /// </summary>
    private Boolean twilightBoxActive;
    private Boolean anonBoxActive;

    [SerializeField]
    private GameObject twilightBox;
    [SerializeField]
    private GameObject anonBox;

    [SerializeField]
    private TMP_Text twilightText;
    [SerializeField]
    private TMP_Text anonText;

    [SerializeField]
    private GameObject clickDetector;

    /// <summary>
    /// Receives mood names such as "happy", "closed" or "angry" to change the character sprite.
    /// Scenes call it before or after a line, so the sprite can change together with the text.
    /// </summary>
    [SerializeField]
    private SpriteController spriteCont;

    /// <summary>
    /// Used only at the end of EndScene, after the last line has been acknowledged.
    /// </summary>
    [SerializeField]
    private fadeSpriteScript fadeScript;

    /// <summary>
    /// Scenes add fixed positive or negative amounts to tension and happiness right after a choice,
    /// before the reply is acknowledged.
    /// </summary>
    [SerializeField]
    private TwilightMoodMeter mood;

    /// <summary>
    /// setButtons shows the two answers at each choice, and clickButton hides them again once one
    /// is pressed.
    /// </summary>
    [SerializeField]
    private ButtonController buttonCont;

    // Start is called before the first frame update
    void Start()
    {
        // Resets the run: no counted scenes played, no scene marked, and option back to the first
        // answer.
        sceneCount = 0;
        // Holds one flag per scene index 0 to 3, matching the range startRandomScene draws from. A
        // flag turns true once that scene has been chosen.
        sceneCheck = new Boolean[4];
        option = 0;
        twilightBoxActive = false;
        anonBoxActive = false;
        for (int i = 0; i < 4; i++)
        {
            sceneCheck[i] = false;
        }
        // Showing and then clearing puts the Twilight box and the Anon box into a known hidden
        // state, whatever they were in the scene. clearTextBoxes only hides a box whose flag is
        // true, so showing Anon's box first makes its flag match a visible box, and showing
        // Twilight's then hides Anon's and sets Twilight's flag.
        setAnonSpeech("null");
        setTwilightSpeech("null");
        clearTextBoxes();
        // Starting with no pending click makes the opening's first WaitUntil hold until a real
        // click arrives.
        contBool = false;
        // Clearing the debug toggles keeps a value saved in the scene from firing on the first
        // Update.
        debugAnon = false;
        debugTwi = false;
        debugClear = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Each debug toggle is one-shot. Update lowers it before acting, so its action runs once
        // per time it is ticked in the Inspector.
        if (debugAnon)
        {
            debugAnon = false;
            setAnonSpeech("hey Twilight!");
        }

        if (debugTwi)
        {
            debugTwi = false;
            setTwilightSpeech("hey there anon!");
        }

        if (debugClear)
        {
            debugClear = false;
            clearTextBoxes();
        }
    }

    /// <summary>
    /// Hides whichever box is marked visible and leaves both flags false. With both boxes already
    /// hidden it does nothing. startRandomScene also calls it between scenes.
    /// </summary>
    public void clearTextBoxes() 
    {
        if (twilightBoxActive)
        {
            twilightBoxActive = false;
            twilightBox.SetActive(false);
        }
        if (anonBoxActive)
        {
            anonBoxActive = false;
            anonBox.SetActive(false);
        }
    }

    /// <summary>
    /// Hides Anon's box first, so at most one box is visible after any setter call. SetText
    /// replaces the whole text, and an empty string shows an empty box.
    /// </summary>
    public void setTwilightSpeech(String s)
    {
        if (anonBoxActive) 
        {
            anonBoxActive = false;
            anonBox.SetActive(false);
        }

        twilightBoxActive = true;
        twilightBox.SetActive(true);
        twilightText.SetText(s);
    }

    /// <summary>
    /// Mirror of setTwilightSpeech. Scenes call it with an empty string before each choice, which
    /// leaves Anon's empty box on screen while the answer buttons are shown.
    /// </summary>
    public void setAnonSpeech(String s)
    {
        if (twilightBoxActive)
        {
            twilightBoxActive = false;
            twilightBox.SetActive(false);
        }

        anonBoxActive = true;
        anonBox.SetActive(true);
        anonText.SetText(s);
    }

    /// <summary>
    /// Entry point for the dialogue. The opening coroutine waits first, so no line appears until
    /// the first click after this call.
    /// </summary>
    public void begin()
    {
        StartCoroutine(FirstDialogue());
    }

    /// <summary>
    /// Handshake between input and the running coroutine. clicked and clickButton raise it; each
    /// coroutine lowers it right after every WaitUntil(getCont) returns. Without that reset, every
    /// later wait would pass on its first check and the dialogue would skip through the remaining
    /// lines.
    /// </summary>
    private Boolean contBool;

    /// <summary>
    /// Passed as the predicate to WaitUntil, which calls it each frame until it returns true.
    /// </summary>
    public Boolean getCont() {
        return contBool;
    }

    /// <summary>
    /// A click only advances one line, because the coroutine lowers the flag once it resumes.
    /// Several clicks before that collapse into one.
    /// </summary>
    public void clicked() {
        Debug.Log("click!");
        contBool = true;
    }

    // Called on a button press.
    public void clickButton(int i)
    {
        // The index is stored in the same call that raises contBool, and WaitUntil only sees the
        // flag on its next check, so the branch after the wait reads the new index. For example,
        // pressing the second button sets option to 1 and the scene takes its else branch.
        option = i;
        Debug.Log(i);
        contBool = true;
        


        // Hides the answer buttons so they cannot be pressed again while the chosen reply plays.
        buttonCont.clearButtons();
    }

    /// <summary>
    /// Index of the last answer button pressed. Only Start and clickButton write it. After each
    /// choice wait, 0 selects the branch for the first text given to setButtons, and any other
    /// value selects the else branch.
    /// </summary>
    private int option;
    /// <summary>
    /// Counts how many of scenes 0 to 2 have started; scene 3 does not add to it. A value of 3
    /// sends the next startRandomScene call to the ending.
    /// </summary>
    private int sceneCount;
    private Boolean[] sceneCheck;

    /// <summary>
    /// Public so they show as Inspector toggles; Update consumes them.
    /// </summary>
    public Boolean debugAnon;
    public Boolean debugTwi;
    public Boolean debugClear;

    /// <summary>
    /// Starts the closing coroutine. The only caller is startRandomScene, once three counted scenes
    /// have run.
    /// </summary>
    private void startEndScene()
    {
        StartCoroutine(EndScene());
    }

    private void startRandomScene()
    {
        // Hides both boxes before the next scene shows its first line, so the last line of the
        // previous scene does not stay visible.
        clearTextBoxes();

        // Checked before drawing, so the ending wins even if scene 3 was never drawn. Once
        // sceneCount is 3, scenes 0 to 2 are all marked.
        if (sceneCount >= 3)
        {
            startEndScene();
            return;
        }

        // Random.Range with int arguments excludes the upper bound, so i is 0 to 3, one value per
        // sceneCheck slot.
        int i = UnityEngine.Random.Range(0, 4);

        // Redraws until it hits an unmarked scene. The loop always ends, because while sceneCount
        // is below 3 at least one of scenes 0 to 2 is still unmarked. Example: after scenes 0, 3
        // and 1, sceneCount is 2 and only index 2 can end the loop.
        while (sceneCheck[i])
        {
            i = UnityEngine.Random.Range(0, 4);
        }

        // The scene is marked before it starts, so later calls can never choose it again.
        sceneCheck[i] = true;

        // Each branch starts exactly one coroutine and returns, so one call never launches two
        // scenes.
        if (i == 0)
        {
            sceneCount++;
            StartCoroutine(LitScene());
            return;
        }

        if (i == 1)
        {
            sceneCount++;
            StartCoroutine(LifeScene());
            return;
        }

        if (i == 2)
        {
            sceneCount++;
            StartCoroutine(FriendScene());
            return;
        }

        // Scene 3 starts without raising sceneCount, which makes it optional. It plays at most
        // once, and only if drawn before the third counted scene, so a run has three or four
        // scenes before the ending.
        if (i == 3)
        {
            StartCoroutine(CellyScene());
            return;
        }
    }


    /// <summary>
    /// Opening exchange. It waits first, so the first click after begin shows the first line. One
    /// choice splits it into two branches that rejoin before it hands off to a random scene.
    /// </summary>
    private IEnumerator FirstDialogue() 
    {                     
        //Intro scene
        yield return new WaitUntil(getCont);
        // Lowering the flag right after each wait is what lets the next WaitUntil hold for a fresh
        // click. Every wait in the scenes below repeats this pair.
        contBool = false;

  
        setTwilightSpeech("Hi Anon!\nI'm so glad you've joined me for dinner tonight!");        
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("I was so surprised when you asked me out.");
        spriteCont.setSprite("seductive");
        yield return new WaitUntil(getCont);
        contBool = false;

        //Choice
        setAnonSpeech("");
        // Anon's box is emptied, then the two answers appear. The following wait returns only when
        // clickButton raises contBool, and clickButton has already stored option.
        buttonCont.setButtons("I was really nervous, actually.",
            "I couldn't resist such a beautiful mare ;)");
        spriteCont.setSprite("happy");
        yield return new WaitUntil(getCont);
        contBool = false;

        // option 0 means the first answer was pressed. The first branch adds 5 tension and 10
        // happiness; the flirtatious one adds 15 and 5.
        if (option == 0)
        {
            setTwilightSpeech("That's OK, I was actually a little nervous myself.");
            spriteCont.setSprite("closed");
            mood.addTension(5);
            mood.addHappy(10);
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("You don't need to feel bad at all.");
            
        }
        //this pattern repeats - other option
        else 
        {
            setTwilightSpeech("Haha, aren't you a charmer.");
            spriteCont.setSprite("seductive");
            mood.addTension(15);
            mood.addHappy(5);
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("I've learned a thing or two during my time in Equestria.\nI'm no one trick pony.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("You're no pony at all, silly!");
            spriteCont.setSprite("happy");

        }               
        // Both branches end with a line shown but not yet waited on; this shared wait lets the
        // player read it before the common lines continue.
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("But here we are!");
        spriteCont.setSprite("happy");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("I'm so excited to get to know you better!");
        yield return new WaitUntil(getCont);
        contBool = false;

        // Starts the next scene as a new coroutine. This one then yields once more and finishes,
        // so only one dialogue coroutine stays active.
        startRandomScene();

        // Ends the coroutine after one frame; nothing runs after it.
        yield return null;        
    }

    /// <summary>
    /// Counted scene 0. It has two nested choices, giving four endings that all rejoin at the final
    /// wait. Its mood changes add up, for example "Not really?" followed by "books are lame" gives
    /// -40 happiness and -25 tension in total.
    /// </summary>
    private IEnumerator LitScene() 
    {
        setTwilightSpeech("BOOKS!");
        spriteCont.setSprite("happy");
        yield return new WaitUntil(getCont);
        contBool = false;

        setAnonSpeech("What?");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("Don't you just love books, Anon?");
        yield return new WaitUntil(getCont);
        contBool = false;
        //Choice
        setAnonSpeech("");
        // First choice of this scene. Its answer decides which of the two follow-up choices is
        // offered.
        buttonCont.setButtons("Of course, I read all the time!", "Not really?");
        yield return new WaitUntil(getCont);
        contBool = false;

        // The first answer raises happiness by 20 and tension by 5 before the reply line.
        if (option == 0)
        {
            setTwilightSpeech("Ohh, I'm so excited to hear that!");
            spriteCont.setSprite("happy");
            mood.addTension(5);
            mood.addHappy(20);
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I'm always telling my friends how important reading is.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("There's no better way to improve your mental acuity,\nand it's a lot of fun, too!");
            spriteCont.setSprite("closed");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I still don't think they take my advice to heart, though.\nEvery visitor I have to the library always has some issue to solve.");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I love my friends, but it would be nice to talk to a pony\nwho's actually looking to check out a book.");
            spriteCont.setSprite("closed");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("What kinds of books do you like to read, Anon?");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;

            //Choice
            setAnonSpeech("");
            // The nested choice only runs inside the first branch; its result is read from option
            // again after the wait.
            buttonCont.setButtons("Adventure novels.", "Romances with purple mares.");
            yield return new WaitUntil(getCont);
            contBool = false;

            // Answer 0 lowers tension by 5 and raises happiness by 5; the other answer lowers
            // happiness by 5 and raises tension by 25.
            if (option == 0)
            {
                mood.addTension(-5);
                mood.addHappy(5);
                setAnonSpeech("I love losing myself in fantasy worlds.\nA story that's really immersive can keep me up all night.");
                yield return new WaitUntil(getCont);
                contBool = false;
                setTwilightSpeech("I know exactly what you mean!");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("Any recommendations?");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Oh!  I bet you would like the Daring Do series by A.K. Yearling!\nHave you heard of her?");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("She delves into ancient temples, searching for treasure.\nRainbow Dash is a big fan of the series, as well.");
                spriteCont.setSprite("closed");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("That reminds me of something from my home world...");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Really?");
                spriteCont.setSprite("concerned");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Well, I guess great minds think alike!");
            }
            else
            {
                mood.addHappy(-5);
                mood.addTension(25);
                setAnonSpeech("Especially ones concerning royalty.");
                yield return new WaitUntil(getCont);
                contBool = false;
                
                setTwilightSpeech("Well, I suppose you know all about what a mare likes, then?");
                spriteCont.setSprite("seductive");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("What kind of a date would I be if I didn't?\nThere's a reason I'm so popular around here.");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Hehe, well you'll have to elucidate me sometime.");
                yield return new WaitUntil(getCont);
                contBool = false;
                setTwilightSpeech("Just don't go sharing those secrets with too many mares, OK?");
                spriteCont.setSprite("angry");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("I'm all for sharing knowledge,\nbut some things are best kept between ponies.");
                spriteCont.setSprite("closed");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("You can't get everything from books, you know.");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Oh, I know!\nAccording to 'Getting in a Stallion's Pants for Dummies',\nthere's no substitute for firsthoof experience!");
                spriteCont.setSprite("happy");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("That's why I had Cadance teach me a thing or two about how to seduce a stallion.\nThey don't call her the princess of love for nothing.");
                spriteCont.setSprite("seductive");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("You'll have to elucidate me sometime.");
            }
        }
        //this pattern repeats - other option
        else
        {
            // The second top-level answer lowers both values: tension by 10 and happiness by 20.
            setTwilightSpeech("What!?\nHow could anypony not love books?");
            spriteCont.setSprite("angry");
            mood.addTension(-10);
            mood.addHappy(-20);
            yield return new WaitUntil(getCont);
            contBool = false;

            //Choice
            setAnonSpeech("");
            // Follow-up choice inside the second branch; option is overwritten by this button
            // press.
            buttonCont.setButtons("Well, books are really lame is all.", "I'm not much of a reader.");
            yield return new WaitUntil(getCont);
            contBool = false;

            // Answer 0 takes happiness down by a further 20 and tension by 15; the other answer
            // adds 5 tension and 15 happiness.
            if (option == 0)
            {
                mood.addHappy(-20);
                mood.addTension(-15);
                setTwilightSpeech("Anon, that's not funny!");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Don't you know how important books are to me?");
                spriteCont.setSprite("upset");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("I just like to focus on real life.\nYou know, important stuff.");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("A princess can't spend all day in her tower wallowing in childish fantasies.");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("Don't you have responsibilities to this town's ponies?");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Anon, maybe we don't see eye to eye on literature,\nbut how dare you suggest I don't care about my subjects!");
                spriteCont.setSprite("angry");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("They're your subjects now?\nI guess you're already much higher in status than they are.");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("I... I'm not...\nYou know what?  Let's just move on.");
                spriteCont.setSprite("upset");
            }
            else
            {
                mood.addTension(5);
                mood.addHappy(15);
                setTwilightSpeech("Oh, Anon, it's alright if you don't know how to read.");
                spriteCont.setSprite("upset");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("I can teach you, if you'd like.\nThe library is usually free on the weekends.");
                spriteCont.setSprite("happy");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("That's not it!\nI just have other hobbies!");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Other hobbies?\nWhat could be more fun than reading?");
                spriteCont.setSprite("concerned");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("I, uh, browse 4chan a lot.");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("How much is 'a lot'?");
                spriteCont.setSprite("happy");
                yield return new WaitUntil(getCont);
                contBool = false;

                setAnonSpeech("I also go on walks sometimes...");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("Well walking IS supposed to be healthy, according to\n'12 Rules for Weight Loss' by Horsedan Trotterson...");
                spriteCont.setSprite("upset");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("But not reading is no good!\nWe'll have to get you on a strict regimen of 200 pages a day!");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("That should be good to start out with,\nand then we can increase it as we go.");
                spriteCont.setSprite("happy");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("You can visit the library as much as you want.\nI'll be there to 'give you a hoof' when you need it.");
                spriteCont.setSprite("seductive");
                yield return new WaitUntil(getCont);
                contBool = false;

                setTwilightSpeech("You'll find I have high standards for a stallion's endurance.\nMentally, that is.");
            }
        }
        // Shared wait for the last line of whichever of the four endings ran; the sprite is then
        // reset to "happy" before the next scene.
        yield return new WaitUntil(getCont);
        contBool = false;

        spriteCont.setSprite("happy");

        //start next dialogue
        startRandomScene();

        yield return null;
    }

    /// <summary>
    /// Counted scene 1. It has one choice, and neither branch changes the mood meter; only the
    /// lines and sprites differ.
    /// </summary>
    private IEnumerator LifeScene() 
    {
        setTwilightSpeech("Hmm...");
        spriteCont.setSprite("closed");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("Anon, how are you liking your time in Equestria?");
        spriteCont.setSprite("concerned");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("Sorry if this is a little personal,\nbut you've seemed a little withdrawn lately.");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("I know you're basically stuck here, and I don't think it would be good if you were unhappy.");
        yield return new WaitUntil(getCont);
        contBool = false;

        //Choice
        setAnonSpeech("");
        // The answer only picks which branch of lines follows; option is read right after this
        // wait.
        buttonCont.setButtons("I'm doing well, really.", "There's actually been something on my mind...");
        yield return new WaitUntil(getCont);
        contBool = false;

        if (option == 0)
        {
            setAnonSpeech("The influence of mares on the mind can't be overstated.");
            yield return new WaitUntil(getCont);
            contBool = false;
            setAnonSpeech("You've all made me feel right at home.");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;
            setTwilightSpeech("I'm so glad to hear that!");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("To be honest, Equestria is a lot better than my home world.\nFor one thing, you ponies are much cuter than any nohooves back home.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("A what?\nYour home world sounds really strange...");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I'd love to study one!\nOne of...whatever those are.");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("In any case, it's great that you feel welcomed here in Equestria!");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("You've also presented me with a great opportunity for study.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I hope you can oblige me...");
            spriteCont.setSprite("seductive");
        }
        else
        {
            setTwilightSpeech("What is it Anon?\nI'm your friend, you can tell me.");
            spriteCont.setSprite("upset");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("I've fallen in love with somepony...");
            yield return new WaitUntil(getCont);
            contBool = false;
            setTwilightSpeech("You...");
            spriteCont.setSprite("angry");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("...");
            spriteCont.setSprite("closed");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Well that's alright, Anon.\nI'm sure she's a very lucky mare to have a pony-");
            spriteCont.setSprite("upset");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I mean, person!");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("A person like you interested in her.\nWhat is she like?");
            spriteCont.setSprite("upset");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("Well, she's very smart.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("Responsible...");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("Caring toward her friends...");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("Is the most wonderful pony I've met...");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("And on top of it all, she's a princess!");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Anon, Cadance is married!");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("It's you, smarty-pants!");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("...");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("...");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Anon, you're so sweet!\nYou really had me going there.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I didn't realize you saw all that in a pony like me...");
            spriteCont.setSprite("seductive");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Anon... I already said it, but thank you for taking me out tonight.\nYou're really special to me, too.");
            spriteCont.setSprite("happy");
        }
        // Shared wait for the last line of either branch before the sprite resets and the next
        // scene is drawn.
        yield return new WaitUntil(getCont);
        contBool = false;
        spriteCont.setSprite("happy");

        //start next dialogue
        startRandomScene();

        yield return null;
    }

    /// <summary>
    /// Counted scene 2. It has two choices in a row rather than nested ones; each pair of branches
    /// rejoins before the next. No branch changes the mood meter.
    /// </summary>
    private IEnumerator FriendScene() 
    {
        setTwilightSpeech("Say, Anon...");
        spriteCont.setSprite("concerned");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("I hope it's all right, but I might have told my friends I was going out with you tonight.");
        spriteCont.setSprite("happy");
        yield return new WaitUntil(getCont);
        contBool = false;

        setAnonSpeech("Really?");
        yield return new WaitUntil(getCont);
        contBool = false;

        //Choice
        setAnonSpeech("");
        // First choice. The branch lines differ, but both end with an unacknowledged line covered
        // by the wait after the if/else.
        buttonCont.setButtons("I bet Rarity had something to say about this...", "I'm curious what Fluttershy thinks.");
        yield return new WaitUntil(getCont);
        contBool = false;

        // option 0 plays the first answer's lines; anything else plays the second's.
        if (option == 0) //Rarity had something to say
        {
            setTwilightSpeech("Yeah, she was actually speechless!");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("If anything, I was a little upset she was so surprised.");
            spriteCont.setSprite("angry");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I happen to know that stallions are all over intelligent mares, so really me getting a date was inevitable.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("Did she give you any tips?");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Please!");
            spriteCont.setSprite("angry");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("She gave me an earful about what I should wear, what I should say, how I should do my makeup...");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Not to mention some, ah, rather immodest suggestions for 'the bedchamber'...");
            spriteCont.setSprite("closed");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I had my hooves full writing it all down!");
            spriteCont.setSprite("happy");
        }
        else //Fluttershy's reaction
        {
            setTwilightSpeech("You know how sweet Fluttershy is!");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("She was so worked up, Angel Bunny had to calm her down.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("The poor thing was blushing so hard;\nI bet she felt more embarassed than I did!");
            spriteCont.setSprite("closed");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Not that I felt embarassed when you asked me out, of course.");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("I do have a certain effect on mares...");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("You!");
            spriteCont.setSprite("angry");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("...I wonder what Fluttershy would think if she heard that.");
            spriteCont.setSprite("happy");
        }
        // Rejoin point for the first choice; the common lines between the two choices play for
        // either answer.
        yield return new WaitUntil(getCont);
        contBool = false;

        setAnonSpeech("Your friends sure are a handful.");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("You're telling me!\nApplejack went nearly as red in the face as Fluttershy!");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("She asked me if I needed something to drink, if the heat was getting to me.");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("Really, it's not like a princess can't go out and have fun sometimes!");
        spriteCont.setSprite("angry");
        yield return new WaitUntil(getCont);
        contBool = false;

        //Choice
        setAnonSpeech("");
        // Second choice; option is overwritten here, so the first answer does not affect this
        // branch.
        buttonCont.setButtons("Did Pinkie try and throw you a party?", "Rainbow must have been shocked.");
        yield return new WaitUntil(getCont);
        contBool = false;

        // Same rule as before: 0 for the first answer, otherwise the else branch.
        if (option == 0) //Pinkie trying to throw party
        {
            setTwilightSpeech("She wouldn't be Pinkie Pie if she didn't!");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("I had to explain to her that this wasn't the type of party you invite friends to.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("This could technically be considered a party, couldn't it?");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("I suppose so.  It's a sort of social gathering, isn't it?\nThat's a party.");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("(You hear a faint giggle, and a sweet scent wafts up your nose)");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("...Let's talk about something else.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("Agreed.");
            spriteCont.setSprite("happy");
        }
        else //Rainbow is shocked!
        {
            setTwilightSpeech("Why should she have been?");
            spriteCont.setSprite("angry");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Although, now that you mention it...\nShe did seem a little stunned.");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("She dropped out of the sky like a rock.\nIt was like her wings froze up.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("She must have gotten some sand in her eye when she fell, because her eyes were puffy when she got up.");
            spriteCont.setSprite("closed");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("But before I could get a good look at her, she flew away really fast!  I don't know why she was acting so strangely.");
            spriteCont.setSprite("concerned");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("(damn)");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("I, uh, I'll talk to Rainbow myself sometime.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("She's probably fine, but I'm a little worried about her too.");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("Would you anon?\nThank you so much!");
            spriteCont.setSprite("happy");
            yield return new WaitUntil(getCont);
            contBool = false;

            setTwilightSpeech("You're such a good friend!");
            yield return new WaitUntil(getCont);
            contBool = false;

            setAnonSpeech("That's right... thanks Twilight.");
        }
        // Shared wait for the last line of the second choice, then the sprite resets and control
        // passes to startRandomScene.
        yield return new WaitUntil(getCont);
        contBool = false;
        spriteCont.setSprite("happy");

        //start next dialogue
        startRandomScene();

        yield return null;
    }

    /// <summary>
    /// Optional scene 3. It is a short linear exchange with no choice and no mood change. Because
    /// it does not raise sceneCount, it lengthens the date without bringing the ending closer.
    /// </summary>
    private IEnumerator CellyScene() 
    {        setTwilightSpeech("You know, Anon...");
        spriteCont.setSprite("closed");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("...");
        yield return new WaitUntil(getCont);
        contBool = false;

        setAnonSpeech("Yeah?");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("Never mind, it's nothing!");
        spriteCont.setSprite("happy");
        yield return new WaitUntil(getCont);
        contBool = false;

        setAnonSpeech("Sure...");
        yield return new WaitUntil(getCont);
        contBool = false;
        
        // The last line of this scene has already been acknowledged, so the sprite resets with no
        // further wait before the next scene is drawn.
        spriteCont.setSprite("happy");

       
        //start next dialogue
        startRandomScene();
        

        // Ends this coroutine; startRandomScene has already started the next one.
        yield return null;

    }

    /// <summary>
    /// Closing scene, reached once sceneCount hits 3. It is linear, and unlike the other scenes it
    /// does not call startRandomScene, so the coroutine chain stops here.
    /// </summary>
    private IEnumerator EndScene() 
    {
        setTwilightSpeech("Anon...");
        spriteCont.setSprite("concerned");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("Thanks for taking me out.\nI had a lot of fun.");
        spriteCont.setSprite("happy");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("And I think we learned a lot about each other.");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("I'll see you around, OK?");
        yield return new WaitUntil(getCont);
        contBool = false;

        setTwilightSpeech("Let's go out again sometime!\nI'm sure we'll have more to talk about.");
        yield return new WaitUntil(getCont);
        contBool = false;

        //Scene end;
        fadeScript.FadeOut();

        // Finishes after triggering the fade. The last line's wait has already lowered contBool,
        // so further clicks only raise a flag that no coroutine waits on.
        yield return null;
    }
}
