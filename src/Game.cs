/*
 * Holds the score and the start and game-over screens. Start shows the instructions and starts a
 * coroutine that waits for Fire1, after which the board is reset. When CardGrid finds no moves it
 * calls GameOver, which shows the final score, zeroes it and waits for Fire1 again. AddScore
 * raises the score and refreshes its label.
 */
using UnityEngine;
using System.Collections;
using System;


public class Game : MonoBehaviour
{
    [SerializeField]
    private CardGrid cardGrid;
    [SerializeField]
    private GUIText scoreText;
    [SerializeField]
    private GUIText splashText;

    int score;

    void Awake()
    {
        // Ticks is cast to int, keeping only its low 32 bits, to seed Unity's random generator
        // used for deals and new cards.
        UnityEngine.Random.seed = (int)DateTime.Now.Ticks;
        CardColours.Initialise();

    }

    /// <summary>
    /// Reset writes the game-over message, but the instructions assigned right after it replace
    /// that message on first launch.
    /// </summary>
    void Start()
    {
        Reset();
        splashText.text = "www.dallatra.co.uk" + "\n\n" + "Combine colours to score points! " +
            " \n\n Combine pairs of primary colours\n(RGB) to form secondary colours. " +
            "\n\n Combine trios of any colour\nto collapse into one card\nfor points! " +
            "\n\n Combine a complete set (RGB or CMY)\nto create white and destroy\n the cards for points!" +
            "\n\nUse the arrow keys to preview\na slide, then space to enact it." +
            "\n\nPress space to start.";
    }

    IEnumerator WaitForInputToStart()
    {
        // Short delay so the Fire1 press that committed the last slide does not restart the game
        // at once. That press is still reported by GetButtonDown in this frame, and the loop's
        // first check runs in this same frame.
        yield return new WaitForSeconds(0.2f);

        while (true)
        {
            if (Input.GetButtonDown("Fire1"))
            {
                StartGame();
                yield break;
            }
            yield return null;
        }
    }

    void StartGame()
    {
        cardGrid.Reset();
        splashText.text = string.Empty;
    }
    void Reset()
    {
        // The message is built before score is zeroed, so it shows the score just reached.
        splashText.text = "www.dallatra.co.uk" + "\n\n" + "You ran out of moves!" +
            "\n\nYour score was " + score + "." +
            "\n\nWell done!" +
            "\n\nPress space to retry.";
        score = 0;
        scoreText.text = "Score: " + score;
        StartCoroutine("WaitForInputToStart");
    }
    public void AddScore(int amount)
    {
        score += amount;
        scoreText.text = "Score: " + score;
    }
    /// <summary>
    /// Called by CardGrid when no card can move.
    /// </summary>
    public void GameOver()
    {
        Reset();
    }
}
