/*
 * Checks the game through the same Input, RunUntilIdle and Screen path that Main uses, or by
 * stepping Engine.Frame to look mid-fade. Every test starts with a new Game, whose Boot clears the
 * shared world; Title and Dinner bring it to the idle title or the idle first dinner screen.
 * Screen text is compared after removing carriage returns, since WriteLine ends lines with the
 * platform newline.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one after another in this one class.
public class GameTests
{
    private static string Play(Game game, string line)
    {
        // Input must recognise the line; Main would print help instead.
        Assert.True(game.Input(line));
        Engine.RunUntilIdle();
        return game.Screen();
    }

    private static Game Title()
    {
        var game = new Game();
        Engine.RunUntilIdle();
        return game;
    }

    private static Game Dinner()
    {
        var game = Title();
        Play(game, "");
        // The click starts the title fade-out, and RunUntilIdle keeps going through the load and
        // the dinner fade-in, because both wait on time.
        return game;
    }

    private static void RunFor(float seconds)
    {
        // With Engine.step at 0.02, one second is about 50 frames; unlike RunUntilIdle this can
        // stop mid-fade.
        float end = Time.time + seconds;
        while (Time.time < end) { Engine.Frame(); }
    }

    [Fact]
    public void TitleFadesIn()
    {
        var game = new Game();
        RunFor(1);
        Assert.InRange(game.fadeSprite.color.a, 0.01f, 0.99f);
        Assert.InRange(game.music.volume, 0.01f, 0.79f);
        Assert.False(game.titleCanvas.activeSelf);

        // A click before the canvas shows is not taken.
        game.Input("");
        // The fade then finishes, yet the screen still shows the title with its canvas, so the
        // early click changed nothing.
        Engine.RunUntilIdle();
        Assert.Equal("[title] click to begin\nalpha 0  music 0.8\n", game.Screen().Replace("\r", ""));
    }

    [Fact]
    public void TitleClickFadesOutAndLoadsDinner()
    {
        var game = Title();
        var fade = game.fadeSprite;
        var music = game.music;
        game.Input("");
        Assert.False(game.titleCanvas.activeSelf);

        RunFor(1);
        Assert.InRange(fade.color.a, 0.01f, 0.99f);
        Assert.InRange(music.volume, 0.01f, 0.79f);
        // A second click does not start the fade again.
        float alpha = fade.color.a;
        game.Input("");
        Assert.Equal(alpha, fade.color.a);
        // fade and music were saved before the load, since BuildDinner replaces the game's fields;
        // they still show the title's final values.
        while (game.scene == 0) { Engine.Frame(); }
        Assert.Equal(1, fade.color.a);
        Assert.Equal(0, music.volume);
    }

    [Fact]
    public void DinnerFadesInWithNoSpeechUntilTheFirstClick()
    {
        var game = Title();
        game.Input("");
        while (game.scene == 0) { Engine.Frame(); }
        // The dinner is built at the end of a frame, so one more frame runs its Start methods
        // before the checks.
        Engine.Frame();
        Assert.False(game.textCanvas.activeSelf);
        Assert.False(game.detector.activeSelf);
        Assert.True(game.music.volume < 0.05f && game.ambient.volume < 0.05f);

        Engine.RunUntilIdle();
        Assert.True(game.textCanvas.activeSelf && game.detector.activeSelf);
        Assert.False(game.twilightBox.activeSelf || game.anonBox.activeSelf);
        Assert.Equal("alpha 0  music 0.5  ambient 0.25  tension 50  happy 50\n", game.Screen().Replace("\r", ""));
    }

    [Fact]
    public void ClicksAdvanceTheIntro()
    {
        var game = Dinner();
        Assert.StartsWith("Twilight (happy): Hi Anon!\nI'm so glad", Play(game, ""));
        Assert.False(game.anonBox.activeSelf);
        Assert.StartsWith("Twilight (seductive): I was so surprised when you asked me out.\n", Play(game, ""));
    }

    [Fact]
    public void ChoicesBlockClicksAndBranchTheMood()
    {
        var game = Dinner();
        Play(game, "");
        Play(game, "");
        string choice = Play(game, "");
        Assert.StartsWith("Anon: \n1) I was really nervous, actually.\n2) I couldn't resist", choice);
        Assert.False(game.detector.activeSelf);
        // The detector is hidden while choices show, so a click changes nothing and the screen
        // repeats.
        Assert.Equal(choice, Play(game, ""));

        Assert.StartsWith("Twilight (seductive): Haha, aren't you a charmer.\n", Play(game, "2"));
        Assert.False(game.buttonCanvas.activeSelf);
        Assert.True(game.detector.activeSelf);
        // From the 50/50 start, choice 2 gives +15 tension and +5 happy; choice 1 below gives +5
        // and +10.
        Assert.Equal((65, 55), (game.mood.getTension(), game.mood.getHappy()));

        game = Dinner();
        Play(game, "");
        Play(game, "");
        Play(game, "");
        Assert.StartsWith("Twilight (closed): That's OK", Play(game, "1"));
        Assert.Equal((55, 60), (game.mood.getTension(), game.mood.getHappy()));
    }

    [Fact]
    public void UnknownExpressionLogsAndFallsBackToHappy()
    {
        var game = Dinner();
        var log = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(log);
        try
        {
            foreach (var name in new[] { "Angry", null })
            {
                game.spriteCont.setSprite("angry");
                // Showing angry first makes the fallback visible; the miscased name and null each
                // log once, two lines in all.
                game.spriteCont.setSprite(name);
                Assert.Equal("happy", game.twilight.sprite.name);
            }
        }
        finally
        {
            Console.SetError(stderr);
        }
        Assert.Equal(2, log.ToString().Split('\n').Count(l => l.Trim() == "invalid sprite!"));
    }

    [Fact]
    public void MoodMeterClampsResetsAndTellsItsSide()
    {
        var mood = Dinner().mood;
        // From 50, -80 clamps to 0 and +80 clamps to 100.
        mood.addTension(-80);
        mood.addHappy(80);
        Assert.Equal((0, 100), (mood.getTension(), mood.getHappy()));
        Assert.False(mood.isTense());
        Assert.True(mood.isHappy());

        mood.resetTension();
        mood.resetHappy();
        Assert.Equal((50, 50), (mood.getTension(), mood.getHappy()));
        Assert.False(mood.isTense() || mood.isHappy());
        // At 50 neither side holds; 51 is already tense.
        mood.addTension(1);
        Assert.True(mood.isTense());
    }

    [Fact]
    public void ThreeTopicsThenTheEndingFadesBackToTheTitle()
    {
        var game = Dinner();
        var openers = new[] { "BOOKS!", "Hmm...", "Say, Anon..." };
        var shown = new System.Collections.Generic.List<string>();
        string screen = "";
        // Answers 1 at every choice until the ending line; n stops a loop that never reaches it.
        for (int n = 0; !screen.Contains("Let's go out again sometime!"); n++)
        {
            Assert.True(n < 500);
            screen = Play(game, game.buttonCanvas.activeSelf ? "1" : "");
            shown.AddRange(openers.Where(o => screen.Contains("): " + o + "\n")));
        }
        // Sorted, since topic order may vary; each opener must be seen on exactly one screen.
        Assert.Equal(openers.OrderBy(o => o), shown.OrderBy(o => o));

        var fade = game.fadeSprite;
        var music = game.music;
        var ambient = game.ambient;
        game.Input("");
        // One frame is enough for the click to hide the canvas and detector.
        Engine.Frame();
        Assert.False(game.textCanvas.activeSelf || game.detector.activeSelf);
        while (game.scene == 1) { Engine.Frame(); }
        // BuildTitle makes no ambient source, and the saved references show each dinner level at
        // its final value.
        Assert.Equal((1f, 0f, 0f), (fade.color.a, music.volume, ambient.volume));
        Engine.RunUntilIdle();
        Assert.StartsWith("[title]", game.Screen());
    }

    [Fact]
    public void InspectorTogglesActOnceAndReset()
    {
        var game = Dinner();
        Assert.StartsWith("Anon: hey Twilight!\n", Play(game, "debugAnon"));
        // The toggle is cleared once its line has been shown.
        Assert.False(game.textCont.debugAnon);
        Assert.StartsWith("Twilight (happy): hey there anon!\n", Play(game, "debugTwi"));
        Assert.False(game.anonBox.activeSelf || game.textCont.debugTwi);
        Assert.StartsWith("alpha", Play(game, "debugClear"));
        Assert.False(game.twilightBox.activeSelf || game.textCont.debugClear);
    }
}
