/*
 * Drive the Scene harness frame by frame, pressing buttons through Input and running PlayerLoop
 * frames of 1/60 s, then check the text from Scene.Show and the grid's private cards array read by
 * reflection. Each test builds its own Scene, whose constructor resets the shared loop, clock and
 * input. Most tests run Dealt, then Lay to swap in a chosen board, then Commit or single presses.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one scene and one clock for the whole process, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    /// <summary>
    /// Letters in the order of the array in ColourOf, so R is Red and W is White; they are also the
    /// first letters of the names Board prints, so Lay and Board share one alphabet.
    /// </summary>
    const string Colours = "RGBCMYW";

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Press and Release each run exactly one frame, the only frame in which the button counts,
    /// since RunFrame ends by clearing Input.
    /// </summary>
    static void Press(string button)
    {
        Input.PressButton(button);
        PlayerLoop.RunFrame();
    }

    static void Release(string button)
    {
        Input.ReleaseButton(button);
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Sixty frames bring up the start screen, then one Fire1 frame starts the round; the settling
    /// frames are left to Lay.
    /// </summary>
    static Scene Dealt()
    {
        Scene scene = new Scene(recording: false);
        Frames(60);
        Press("Fire1");
        return scene;
    }

    static CardColour ColourOf(char letter)
    {
        return new[] { CardColour.Red, CardColour.Green, CardColour.Blue, CardColour.Cyan, CardColour.Magenta, CardColour.Yellow, CardColour.White }[Colours.IndexOf(letter)];
    }

    /// <summary>Lays out the board, one letter a card and '.' for none, and starts the turn on it.</summary>
    static void Lay(Scene scene, params string[] rows)
    {
        // The running input coroutine is stopped and every pooled card put back before the board
        // is rebuilt from scratch.
        scene.cardGrid.StopCoroutine("WaitForInputToSlide");
        scene.cardPool.DisableAll();
        Card[,] cards = new Card[4, 4];
        // A fresh 4 by 4 array indexed [x, y] replaces the grid's field; the same array is passed
        // to every AddCardToPosition call below.
        typeof(CardGrid).GetField("cards", Private).SetValue(scene.cardGrid, cards);
        MethodInfo add = typeof(CardGrid).GetMethod("AddCardToPosition", Private, new[] { typeof(Card[,]), typeof(Card), typeof(int), typeof(int), typeof(CardColour) });
        for (int y = 0; y < 4; y++)
            for (int x = 0; x < 4; x++)
                if (rows[y][x] != '.')
                {
                    GameObject card = scene.cardPool.GetPooledObject();
                    card.SetActive(true);
                    add.Invoke(scene.cardGrid, new object[] { cards, card.GetComponent<Card>(), x, y, ColourOf(rows[y][x]) });
                }
        typeof(CardGrid).GetMethod("StartTurn", Private).Invoke(scene.cardGrid, null);
        Frames(60);
    }

    static string[] Board(Scene scene)
    {
        Card[,] cards = (Card[,])typeof(CardGrid).GetField("cards", Private).GetValue(scene.cardGrid);
        // Row y of the result joins cards[0..3, y], each the first letter of its colour name or
        // '.' for an empty cell.
        return Enumerable.Range(0, 4).Select(y => new string(Enumerable.Range(0, 4)
            .Select(x => cards[x, y] == null ? '.' : cards[x, y].Colour.ToString()[0]).ToArray())).ToArray();
    }

    /// <summary>
    /// The direction is held for 30 frames, half a second, and Fire1 is pressed while it is still
    /// down; only then is it released, and 60 more frames pass.
    /// </summary>
    static void Commit(string direction)
    {
        Press(direction);
        Frames(30);
        Press("Fire1");
        Release(direction);
        Frames(60);
    }

    [Fact]
    public void Start_ShowsTheInstructions_AndSpaceDealsEightPrimaries()
    {
        Scene scene = new Scene(recording: false);
        Frames(60);
        Assert.StartsWith("Score: 0\n", scene.Show());
        Assert.Contains("Press space to start.", scene.Show());

        Press("Fire1");
        Frames(60);
        string screen = scene.Show();
        Assert.DoesNotContain("Press space", screen);
        Assert.DoesNotContain(" at (", screen);
        // Show pads each colour name with spaces, so splitting on spaces and newlines counts the
        // dealt cards by name: eight, all red, green or blue.
        Assert.Equal(8, screen.Split(' ', '\n').Count(word => word == "Red" || word == "Green" || word == "Blue"));
        Assert.Equal(8, string.Concat(Board(scene)).Count(cell => cell != '.'));
    }

    [Fact]
    public void Preview_ShowsSeventyPercentOfTheSlide_AndReleasingPutsTheCardsBack()
    {
        Scene scene = Dealt();
        Lay(scene, "RR..", "....", "....", "....");
        string resting = scene.Show();

        // Left has no move: nothing previews, and space commits nothing.
        Press("Left");
        Frames(60);
        Press("Fire1");
        Release("Left");
        Frames(60);
        Assert.Equal(resting, scene.Show());

        Press("Right");
        Frames(60);
        Assert.Contains("Red at (-1.12, 3.00)\nRed at (0.28, 3.00)\n", scene.Show());
        Release("Right");
        Frames(60);
        Assert.Equal(resting, scene.Show());
    }

    [Fact]
    public void Commit_MixesPairs_CollapsesTrios_RemovesWhites_AndSlidesInAPrimary()
    {
        Scene scene = Dealt();
        Lay(scene, "RB..", "RGB.", "YYY.", "....");
        // Sliding left, R then B gives M, the R, G, B trio leaves nothing and three yellows leave
        // one Y; the fourth column only has to hold one R, G or B.
        Commit("Left");

        string screen = scene.Show();
        Assert.StartsWith("Score: 50\n", screen);
        Assert.DoesNotContain(" at (", screen);
        string[] board = Board(scene);
        Assert.Equal(new[] { "M..", "...", "Y..", "..." }, board.Select(row => row.Substring(0, 3)));
        string entered = string.Concat(board.Select(row => row[3])).Replace(".", "");
        Assert.Single(entered);
        Assert.Contains(entered[0], "RGB");
    }

    [Fact]
    public void GameOver_ShowsTheScore_AndSpaceAfterAFifthOfASecondDealsANewRound()
    {
        Scene scene = Dealt();
        Lay(scene, "RBCC", "MMCC", "CCMM", "MMCC");
        Press("Left");
        Press("Fire1");
        Release("Left");
        Assert.Contains("You ran out of moves!\n\nYour score was 5.", scene.Show());
        Assert.StartsWith("Score: 0\n", scene.Show());

        // A Fire1 in the first frames after game over leaves the splash up; 12 frames at 1/60 s
        // make the fifth of a second after which Fire1 deals again.
        Press("Fire1");
        Assert.Contains("You ran out of moves!", scene.Show());
        Frames(12);
        Press("Fire1");
        Frames(60);
        Assert.DoesNotContain("You ran out of moves!", scene.Show());
        Assert.Equal(8, string.Concat(Board(scene)).Count(cell => cell != '.'));
    }

    [Fact]
    public void AddColours_FollowsTheMixingTable()
    {
        // No Scene is built here, so the colour table is initialised by hand before AddColours is
        // called.
        CardColours.Initialise();
        Assert.Equal(CardColour.Magenta, CardColours.AddColours(CardColour.Red, CardColour.Blue));
        Assert.Equal(CardColour.Yellow, CardColours.AddColours(CardColour.Red, CardColour.Green));
        Assert.Equal(CardColour.Cyan, CardColours.AddColours(CardColour.Green, CardColour.Blue));
        Assert.Equal(CardColour.Yellow, CardColours.AddColours(CardColour.Green, CardColour.Red));
        Assert.Equal(CardColour.Magenta, CardColours.AddColours(CardColour.Blue, CardColour.Red));
        Assert.Equal(CardColour.Cyan, CardColours.AddColours(CardColour.Blue, CardColour.Green));
        Assert.Equal(CardColour.Invalid, CardColours.AddColours(CardColour.Red, CardColour.Red));
        Assert.Equal(CardColour.Invalid, CardColours.AddColours(CardColour.Cyan, CardColour.Red));
        Assert.Equal(CardColour.Invalid, CardColours.AddColours(CardColour.White, CardColour.Red, CardColour.Red));

        // Three equal colours give that colour and the three primaries or the three secondaries
        // give White; the other tested trios give Invalid.
        Assert.Equal(CardColour.Cyan, CardColours.AddColours(CardColour.Cyan, CardColour.Cyan, CardColour.Cyan));
        Assert.Equal(CardColour.White, CardColours.AddColours(CardColour.Blue, CardColour.Red, CardColour.Green));
        Assert.Equal(CardColour.White, CardColours.AddColours(CardColour.Yellow, CardColour.Cyan, CardColour.Magenta));
        Assert.Equal(CardColour.Invalid, CardColours.AddColours(CardColour.Red, CardColour.Green, CardColour.Cyan));
        Assert.Equal(CardColour.Invalid, CardColours.AddColours(CardColour.Red, CardColour.Red, CardColour.Green));
    }

    /// <summary>
    /// Four lines laid from the edge the cards slide toward: a CMY set with a card behind it, a blocked pair of reds
    /// with a blue that mixes onto the second, a trio that only shifts, and a green trio with a card behind it.
    /// </summary>
    [Theory]
    [InlineData("Up")]
    [InlineData("Down")]
    [InlineData("Left")]
    [InlineData("Right")]
    public void Slide_MovesPairsOneCell_TriosTwo_AndBlockedCardsNone(string direction)
    {
        string[] lines = { "CMYR", "RRB.", ".RGB", "GGGY" };
        Func<int, int, (int x, int y)> cell = (line, fromEdge) => direction switch
        {
            "Up" => (line, fromEdge),
            "Down" => (line, 3 - fromEdge),
            "Left" => (fromEdge, line),
            _ => (3 - fromEdge, line),
        };
        char[,] rows = new char[4, 4];
        for (int line = 0; line < 4; line++)
            for (int fromEdge = 0; fromEdge < 4; fromEdge++)
                rows[cell(line, fromEdge).y, cell(line, fromEdge).x] = lines[line][fromEdge];
        Scene scene = Dealt();
        Lay(scene, Enumerable.Range(0, 4).Select(y => new string(Enumerable.Range(0, 4).Select(x => rows[y, x]).ToArray())).ToArray());
        Commit(direction);

        string[] board = Board(scene);
        Func<int, string> after = line => new string(Enumerable.Range(0, 4).Select(fromEdge => board[cell(line, fromEdge).y][cell(line, fromEdge).x]).ToArray());
        // Read back in the same slide-relative frame, the first three cells of each line are
        // checked; the fourth, at the far edge, holds a card in exactly one line, whatever its
        // colour.
        Assert.Equal(new[] { ".R.", "RM.", "RGB", "GY." }, Enumerable.Range(0, 4).Select(line => after(line).Substring(0, 3)));
        Assert.Single(string.Concat(Enumerable.Range(0, 4).Select(line => after(line)[3])).Replace(".", ""));
        Assert.StartsWith("Score: 70\n", scene.Show());
    }
}
