/*
 * Runs a 4 by 4 colour-merging card board. It computes a world position for each cell, deals the
 * starting cards from a pool, and each turn works out how far every card could slide in each of
 * four directions. A coroutine lets the player preview a direction with a direction button, cancel
 * by releasing it, or commit with Fire1. Committing builds a new grid, merges cards that land
 * together, scores through Game, removes white results and brings in one new card from the far
 * edge. The `cards` array is the shared board state and is replaced only when a slide completes;
 * when no card can move, the controller's GameOver is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class CardGrid : MonoBehaviour
{
    [SerializeField]
    private GUIText debugText;
    [SerializeField]
    private GUIText debugText2;
    [SerializeField]
    private Game game;
    [SerializeField]
    private GameObject topLeftPosObject;
    [SerializeField]
    private GameObject gridObject;
    /// <summary>
    /// World position of each cell, indexed [x, y], with x growing rightwards and y growing
    /// downwards on screen; filled once in Awake.
    /// </summary>
    Vector3[,] positions;
    [SerializeField]
    private ObjectPooler cardPool;

    /// <summary>
    /// Current board, indexed like positions, with null marking an empty cell. Reset allocates it
    /// and CompleteSlide swaps in a fresh array after each committed slide; previews only move card
    /// transforms and leave it untouched.
    /// </summary>
    private Card[,] cards;

    /// <summary>
    /// Points awarded by MergeCards: a white trio scores 50 when its first card is secondary and 20
    /// otherwise, a non-white trio scores 25 or 15 by the same test, and any pair scores 5.
    /// </summary>
    int whiteCMYScore = 50;
    int whiteRGBScore = 20;
    int tripleSecondaryScore = 25;
    int triplePrimaryScore = 15;
    int primaryPairScore = 5;
    int sizeX = 4, sizeY = 4;
    /// <summary>
    /// World spacing between cell centres: 1.4 across columns and 2.0 down rows. StartCardSlide
    /// also uses it, so a preview moves a card 70 percent of one step.
    /// </summary>
    Vector2 distanceBetweenCards = new Vector2(1.4f, 2.0f);
    /// <summary>
    /// Starting cards dealt by PlaceCardsToStart; it must not exceed sizeX * sizeY (16), or the
    /// random search for a free cell cannot finish.
    /// </summary>
    int cardsToStart = 8;
    /// <summary>
    /// Per-direction flag recomputed each turn: true when at least one card has a move that way,
    /// and checked before a preview may start.
    /// </summary>
    Dictionary<SlideDirection, bool> canSlide = new Dictionary<SlideDirection, bool>();

    /// <summary>
    /// Positions must exist before the background tiles are spawned. The tiles are placed first and
    /// only the stored positions then get z -0.1, so cards placed later sit 0.1 lower in z than the
    /// tiles.
    /// </summary>
    void Awake()
    {
        positions = new Vector3[sizeX, sizeY];
        GenerateGridPositions(topLeftPosObject.transform.position);
        GenerateBackgroundGrid();
        GiveGridPositionsZOffset(-0.1f);
        debugText.text = string.Empty;
        debugText2.text = string.Empty;
    }
    /// <summary>
    /// Starts a round: returns every pooled card to inactive, clears the board, deals the start
    /// cards and begins the first turn. Game.StartGame calls it when the player presses Fire1 on
    /// the splash screen.
    /// </summary>
    public void Reset()
    {
        cardPool.DisableAll();
        cards = new Card[sizeX, sizeY];
        PlaceCardsToStart();
        StartTurn();
    }
    void PlaceCardsToStart()
    {
        for (int i = 0; i < cardsToStart; i++)
        {
            // The pool hands out the first inactive object, so the SetActive call below matters;
            // without it the next request would return this same card again.
            GameObject card = cardPool.GetPooledObject();
            int x = Random.Range(0, sizeX);
            int y = Random.Range(0, sizeY);
            // Rerolls random cells until an empty one is found.
            while (cards[x,y] != null)
            {
                x = Random.Range(0, sizeX);
                y = Random.Range(0, sizeY);
            }
            card.SetActive(true);
            AddCardToPosition(cards, card.GetComponent<Card>(), x, y, CardColours.RandomPrimary());
        }
    }

    /// <summary>
    /// Writes two diagnostic dumps. debugText shows the board row by row (y is the outer loop, so
    /// each text line is one screen row) and then each occupied cell with a counter i = x * sizeY +
    /// y that also advances on empty cells. debugText2 lists every active pooled card with the grid
    /// position and colour the card itself stores, so the two views can be compared.
    /// </summary>
    void SetDebugTextToGrid()
    {
        string str = string.Empty;
        for (int y = 0; y < sizeY; y++)
        {
            for (int x = 0; x < sizeX; x++)
            {
                str += (cards[x, y] != null ? cards[x, y].Colour.ToString() : "None") + "; ";                
            }
            str += "\n";
        }
        str += "\nCards info: \n";
        int i = 0;
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (cards[x, y] != null)
                    str += i + " " + new IntVector2(x, y) + " " + cards[x, y].Colour + "\n";
                i++;
            }            
        }

        string str2 = string.Empty;
        str2 += "Card stored info: \n";
        List<GameObject> cardArray = cardPool.GetActiveObjects();
        for (int i2 = 0; i2 < cardArray.Count; i2++)
        {
            str2 += i2 + " " + cardArray[i2].GetComponent<Card>().GridPosition + " " + cardArray[i2].GetComponent<Card>().Colour + "\n";     
        }


        debugText.text = str;
        debugText2.text = str2;

    }
    /// <summary>
    /// Recomputes the legal moves from the current board and either waits for input or ends the
    /// game when no card can slide in any direction.
    /// </summary>
    void StartTurn()
    {
        Dictionary<IntVector2, Dictionary<SlideDirection, int>> slideDirs = DetermineSlideDirectionsForCards();
        if (slideDirs.Count > 0)
        {
            // The string form of StartCoroutine passes the slide table as its single argument.
            StartCoroutine("WaitForInputToSlide", slideDirs);
        }
        else
        {
            NoSlidesAvailable();
        }
    }
    /// <summary>
    /// Builds a table from grid cell to the directions its card can move and by how many cells (1
    /// or 2). Each of the four blocks scans every line starting at the edge the cards move toward,
    /// so cards nearer that edge are decided first and later cards can read their results. Up
    /// compares with y - 1, Down with y + 1, Left with x - 1 and Right with x + 1. A cell whose
    /// card cannot move a given way gets no entry for that direction.
    /// </summary>
    Dictionary<IntVector2, Dictionary<SlideDirection, int>> DetermineSlideDirectionsForCards()
    {
        Dictionary<IntVector2, Dictionary<SlideDirection, int>> result = new Dictionary<IntVector2, Dictionary<SlideDirection, int>>();
        // The scans below set an entry to true only when some card can move that way;
        // Populate(false) supplies the starting value for this turn.
        canSlide.Populate(false);

        #region Vertical calculations

        // Per-line state carried from the cards already scanned. 0 means nothing ahead has opened
        // a gap. 1 means a one-cell gap has opened (an empty cell or a pair merge ahead), so later
        // cards in the line move at least 1. 2 means a trio collapsed ahead, so every later card
        // moves 2.
        int stoppers;
        for (int x = 0; x < sizeX; x++)
        {
            stoppers = 0;
            //up
            
            for (int y = 0; y < sizeY; y++)
            {
                if (cards[x, y] != null)
                {
                    int amount = 0;
                    // A card already on the top edge (y = 0) cannot move up and gets no Up entry,
                    // so it stays stationary.
                    if (y == 0) continue;
                    if (stoppers < 2)
                    {
                        // Trio test: this card and the two cards directly ahead must all be
                        // present, and AddColours must accept their three colours. When it passes
                        // with nothing moving ahead, this card gets amount 2 and the line switches
                        // to stoppers 2.
                        if (y > 1 && cards[x, y - 1] != null && cards[x, y - 2] != null
                            && CardColours.AddColours(cards[x, y].Colour, cards[x, y - 1].Colour, cards[x, y - 2].Colour) != CardColour.Invalid)
                        {
                            IntVector2 check1 = new IntVector2(x, y - 1);
                            IntVector2 check2 = new IntVector2(x, y - 2);
                            if (result.ContainsKey(check1) && result.ContainsKey(check2))
                            {
                                // If both cards ahead are already moving up, they are following an
                                // earlier gap rather than forming the trio's base, so this card
                                // only follows by 1.
                                if (result[check1].ContainsKey(SlideDirection.Up) && result[check2].ContainsKey(SlideDirection.Up))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                                else
                                {
                                    // Otherwise this card jumps two cells to land on the trio's
                                    // base at y - 2.
                                    amount = 2;
                                    stoppers = 2;
                                }
                            }
                            else
                            {
                                amount = 2;
                                stoppers = 2;
                            }
                        }
                    }
                    else
                    {
                        // After a trio has collapsed ahead, every further card in the line closes
                        // the two-cell gap.
                        amount = 2;
                    }

                    // Second pass settling the one-step cases the trio test left open; a trio
                    // result (stoppers 2) keeps amount 2.
                    if (stoppers < 2)
                    {
                        if (stoppers < 1)
                        {
                            if (y > 0)
                            {
                                // Moves 1 into an empty cell, or onto the card ahead when
                                // AddColours accepts the pair with Invalid passed as the third
                                // colour. If the card ahead is present and the pair is rejected,
                                // amount stays 0 and this card is blocked.
                                if (cards[x, y - 1] == null || (cards[x, y - 1] != null && CardColours.AddColours(cards[x, y].Colour, cards[x, y - 1].Colour, CardColour.Invalid) != CardColour.Invalid))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                            }
                        }
                        else
                        {
                            // A gap has already opened ahead, so this card follows by one.
                            amount = 1;
                        }
                    }
                    else
                    {
                        amount = 2;
                    }

                    //boundary card has lost a place to slide
                    IntVector2 boundary = new IntVector2(x, y - 1);
                    // A two-cell move passes over the card at y - 1. If that card has no Up entry
                    // yet, it is given a one-cell move so it lands in the same target cell, giving
                    // MergeCards three cards there. An existing entry is left as it is.
                    if (amount == 2)
                    {
                        if (!result.ContainsKey(boundary) || !result[boundary].ContainsKey(SlideDirection.Up))
                        {
                            if (!result.ContainsKey(boundary))
                                result.Add(boundary, new Dictionary<SlideDirection, int>());
                            result[boundary].Add(SlideDirection.Up, 1);
                        }
                    }

                    // Each cell is visited once per direction and boundary entries only go to
                    // cells already visited, so this Add never meets an existing Up key.
                    if ( amount > 0)
                    {
                        canSlide[SlideDirection.Up] = true;
                        IntVector2 current = new IntVector2(x, y);
                        if (!result.ContainsKey(current))
                            result.Add(current, new Dictionary<SlideDirection, int>());
                        result[current].Add(SlideDirection.Up, amount);
                    }
                        
                }
            }
        }
        // Mirror of the Up scan: walks each column from the bottom row upward, compares with y + 1
        // and y + 2, and skips cards already on the bottom row.
        for (int x = 0; x < sizeX; x++)
        {
            stoppers = 0;
            //down

            for (int y = sizeY - 1; y >= 0; y--)
            {
                if (cards[x, y] != null)
                {
                    int amount = 0;
                    if (y == sizeY - 1) continue;
                    if (stoppers < 2)
                    {
                        if (y < sizeY - 2 && cards[x, y + 1] != null && cards[x, y + 2] != null
                            && CardColours.AddColours(cards[x, y].Colour, cards[x, y + 1].Colour, cards[x, y + 2].Colour) != CardColour.Invalid)
                        {
                            IntVector2 check1 = new IntVector2(x, y + 1);
                            IntVector2 check2 = new IntVector2(x, y + 2);
                            if (result.ContainsKey(check1) && result.ContainsKey(check2))
                            {
                                if (result[check1].ContainsKey(SlideDirection.Down) && result[check2].ContainsKey(SlideDirection.Down))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                                else
                                {
                                    amount = 2;
                                    stoppers = 2;
                                }
                            }
                            else
                            {
                                amount = 2;
                                stoppers = 2;
                            }
                        }
                    }
                    else
                    {
                        amount = 2;
                    }

                    if (stoppers < 2)
                    {
                        if (stoppers < 1)
                        {
                            if (y < sizeY - 1)
                            {
                                if (cards[x, y + 1] == null || (cards[x, y + 1] != null && CardColours.AddColours(cards[x, y].Colour, cards[x, y + 1].Colour, CardColour.Invalid) != CardColour.Invalid))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                            }
                        }
                        else
                        {
                            amount = 1;
                        }
                    }
                    else
                    {
                        amount = 2;
                    }

                    //boundary card has lost a place to slide
                    IntVector2 boundary = new IntVector2(x, y + 1);
                    if (amount == 2)
                    {
                        if (!result.ContainsKey(boundary) || !result[boundary].ContainsKey(SlideDirection.Down))
                        {
                            if (!result.ContainsKey(boundary))
                                result.Add(boundary, new Dictionary<SlideDirection, int>());
                            result[boundary].Add(SlideDirection.Down, 1);
                        }
                    }

                    if (amount > 0)
                    {
                        canSlide[SlideDirection.Down] = true;
                        IntVector2 current = new IntVector2(x, y);
                        if (!result.ContainsKey(current))
                            result.Add(current, new Dictionary<SlideDirection, int>());
                        result[current].Add(SlideDirection.Down, amount);
                    }
                }
            }
        }
        #endregion
        #region horizontal calculations
        // Left scan: same rules along each row, walking x upward from the left edge and comparing
        // with x - 1 and x - 2.
        for (int y = 0; y < sizeY; y++)
        {
            stoppers = 0;
            //Left

            for (int x = 0; x < sizeX; x++)
            {
                if (cards[x, y] != null)
                {
                    int amount = 0;
                    if (x == 0) continue;
                    if (stoppers < 2)
                    {
                        if (x > 1 && cards[x - 1, y] != null && cards[x - 2, y] != null
                            && CardColours.AddColours(cards[x, y].Colour, cards[x - 1, y].Colour, cards[x - 2, y].Colour) != CardColour.Invalid)
                        {
                            IntVector2 check1 = new IntVector2(x - 1, y);
                            IntVector2 check2 = new IntVector2(x - 2, y);
                            if (result.ContainsKey(check1) && result.ContainsKey(check2))
                            {
                                if (result[check1].ContainsKey(SlideDirection.Left) && result[check2].ContainsKey(SlideDirection.Left))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                                else
                                {
                                    amount = 2;
                                    stoppers = 2;
                                }
                            }
                            else
                            {
                                amount = 2;
                                stoppers = 2;
                            }
                        }
                    }
                    else
                    {
                        amount = 2;
                    }

                    if (stoppers < 2)
                    {
                        if (stoppers < 1)
                        {
                            if (x > 0)
                            {
                                if (cards[x - 1, y] == null || (cards[x - 1, y] != null && CardColours.AddColours(cards[x, y].Colour, cards[x - 1, y].Colour, CardColour.Invalid) != CardColour.Invalid))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                            }
                        }
                        else
                        {
                            amount = 1;
                        }
                    }
                    else
                    {
                        amount = 2;
                    }

                    //boundary card has lost a place to slide
                    IntVector2 boundary = new IntVector2(x - 1, y);
                    if (amount == 2)
                    {
                        if (!result.ContainsKey(boundary) || !result[boundary].ContainsKey(SlideDirection.Left))
                        {
                            if (!result.ContainsKey(boundary))
                                result.Add(boundary, new Dictionary<SlideDirection, int>());
                            result[boundary].Add(SlideDirection.Left, 1);
                        }
                    }

                    if (amount > 0)
                    {
                        canSlide[SlideDirection.Left] = true;
                        IntVector2 current = new IntVector2(x, y);
                        if (!result.ContainsKey(current))
                            result.Add(current, new Dictionary<SlideDirection, int>());
                        result[current].Add(SlideDirection.Left, amount);
                    }
                }
            }
        }
        // Right scan: walks each row from the right edge leftward, comparing with x + 1 and x + 2
        // and skipping cards in the last column.
        for (int y = 0; y < sizeY; y++)
        {
            stoppers = 0;
            //right

            for (int x = sizeX - 1; x >= 0; x--)
            {
                if (cards[x, y] != null)
                {
                    int amount = 0;
                    if (x == sizeX - 1) continue;
                    if (stoppers < 2)
                    {
                        if (x < sizeX - 2 && cards[x + 1, y] != null && cards[x + 2, y] != null
                            && CardColours.AddColours(cards[x, y].Colour, cards[x + 1, y].Colour, cards[x + 2, y].Colour) != CardColour.Invalid)
                        {
                            IntVector2 check1 = new IntVector2(x + 1, y);
                            IntVector2 check2 = new IntVector2(x + 2, y);
                            if (result.ContainsKey(check1) && result.ContainsKey(check2))
                            {
                                if (result[check1].ContainsKey(SlideDirection.Right) && result[check2].ContainsKey(SlideDirection.Right))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                                else
                                {
                                    amount = 2;
                                    stoppers = 2;
                                }
                            }
                            else
                            {
                                amount = 2;
                                stoppers = 2;
                            }
                        }
                    }
                    else
                    {
                        amount = 2;
                    }

                    if (stoppers < 2)
                    {
                        if (stoppers < 1)
                        {
                            if (x < sizeX - 1)
                            {
                                if (cards[x + 1, y] == null || (cards[x + 1, y] != null && CardColours.AddColours(cards[x, y].Colour, cards[x + 1, y].Colour, CardColour.Invalid) != CardColour.Invalid))
                                {
                                    amount = 1;
                                    stoppers = 1;
                                }
                            }
                        }
                        else
                        {
                            amount = 1;
                        }
                    }
                    else
                    {
                        amount = 2;
                    }

                    //boundary card has lost a place to slide
                    IntVector2 boundary = new IntVector2(x + 1, y);
                    if (amount == 2)
                    {
                        if (!result.ContainsKey(boundary) || !result[boundary].ContainsKey(SlideDirection.Right))
                        {
                            if (!result.ContainsKey(boundary))
                                result.Add(boundary, new Dictionary<SlideDirection, int>());
                            result[boundary].Add(SlideDirection.Right, 1);
                        }
                    }

                    if (amount > 0)
                    {
                        canSlide[SlideDirection.Right] = true;
                        IntVector2 current = new IntVector2(x, y);
                        if (!result.ContainsKey(current))
                            result.Add(current, new Dictionary<SlideDirection, int>());
                        result[current].Add(SlideDirection.Right, amount);
                    }
                }
            }
        }
        #endregion

        // Keys are the cells of cards with at least one move; StartTurn treats an empty table as
        // game over.
        return result;
    }
    /// <summary>
    /// Polls once per frame. While idle, a pressed direction button (named after its SlideDirection
    /// value) whose canSlide flag is true starts a preview. While previewing, Fire1 commits the
    /// slide and leaves the loop, and releasing the held direction button snaps the cards back and
    /// returns to idle. After a commit, StartTurn recomputes moves for the new board and starts a
    /// fresh copy of this coroutine.
    /// </summary>
    IEnumerator WaitForInputToSlide(Dictionary<IntVector2, Dictionary<SlideDirection, int>> slideDirs)
    {
        bool slideStarted = false;
        SlideDirection currentSlideDir = SlideDirection.Up;
        while (true)
        {
            if (!slideStarted)
            {
                foreach (SlideDirection dir in System.Enum.GetValues(typeof(SlideDirection)))
                {
                    if (Input.GetButtonDown(dir.ToString()) && canSlide[dir])
                    {
                        StartSlide(dir, slideDirs);
                        slideStarted = true;
                        currentSlideDir = dir;
                        // Only one direction may start in a given frame.
                        break;
                    }
                }
            }
            else
            {
                if (Input.GetButtonDown("Fire1"))
                {
                    // The table was computed before the preview began, so the commit uses exactly
                    // the moves that were previewed.
                    CompleteSlide(currentSlideDir, slideDirs);
                    break;
                }
                else if (Input.GetButtonUp(currentSlideDir.ToString()))
                {
                    StopSlide();
                    slideStarted = false;
                }
            }
            yield return null;
        }
        StartTurn();
    }
    /// <summary>
    /// Starts the preview motion for every card whose entry holds the chosen direction. The board
    /// array is not changed, so StopSlide can restore the cards from it.
    /// </summary>
    void StartSlide(SlideDirection dir, Dictionary<IntVector2, Dictionary<SlideDirection, int>> slideDirs)
    {
        foreach (var card in slideDirs)
        {
            if (card.Value.ContainsKey(dir))
            {
                StartCardSlide(cards[card.Key.x, card.Key.y], dir, card.Value[dir]);
            }
        }
    }
    void StartCardSlide(Card card, SlideDirection dir, int amount)
    {
        // Vertical spacing is negated because GetVector2 gives Up as (0, -1) while grid rows run
        // downward in world space. For example, Up with amount 2 gives (0, -1) * 2 * 0.7 * -2.0 =
        // (0, 2.8), which is 70 percent of two rows upward. Right with amount 1 gives (0.98, 0).
        float distance = SlideDirections.IsHorizontal(dir) ? distanceBetweenCards.x : -distanceBetweenCards.y;
        card.MoveToPosition(card.transform.position + (Vector3)(SlideDirections.GetVector2(dir) * amount * 0.7f * distance));
    }
    /// <summary>
    /// Builds the next board in passes whose order matters. Cards with no table entry, then cards
    /// whose entries lack this direction, stay in place and each opens a merge list holding itself.
    /// Only after that are the moving cards placed, so a mover landing on a stationary card joins
    /// that card's list instead of overwriting it. Merging, white removal and the new card all act
    /// on the new array before it replaces cards.
    /// </summary>
    void CompleteSlide(SlideDirection dir, Dictionary<IntVector2, Dictionary<SlideDirection, int>> slideDirs)
    {
        Card[,] newCards = new Card[sizeX, sizeY];

        Dictionary<IntVector2, List<Card>> cardsToMerge = new Dictionary<IntVector2, List<Card>>();
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {

                if (cards[x, y] != null)
                {
                    IntVector2 current = new IntVector2(x, y);
                    if (!slideDirs.ContainsKey(current))
                    {
                        List<Card> newList = new List<Card>();
                        newList.Add(cards[x, y]);
                        cardsToMerge.Add(current, newList);
                        AddCardToPosition(newCards, cards[x, y], current, cards[x, y].Colour);
                    }
                }

            }
        }
        // Cards that could move only in other directions also stay put this turn.
        foreach (var card in slideDirs)
        {
            if (!card.Value.ContainsKey(dir))
            {
                List<Card> newList = new List<Card>();
                newList.Add(cards[card.Key.x, card.Key.y]);
                cardsToMerge.Add(card.Key, newList);
                AddCardToPosition(newCards, cards[card.Key.x, card.Key.y], card.Key, cards[card.Key.x, card.Key.y].Colour);
            }

        }
        foreach (var card in slideDirs)
        {
            if (card.Value.ContainsKey(dir))
            {
                CompleteCardSlide(newCards, cards[card.Key.x, card.Key.y], dir, card.Value[dir], cardsToMerge);
            }
        }
        // Runs after all movers are placed, because a trio's list is filled by two separate
        // movers.
        MergeCards(newCards, cardsToMerge);
        // White only arises from a merge, so this follows MergeCards. It also frees those cells
        // before the new card picks an edge slot.
        RemoveWhiteCards(newCards);
        // The incoming card's colour is a random primary.
        SlideInNewCard(newCards, dir, CardColours.RandomPrimary());
        cards = newCards;
    }
    /// <summary>
    /// Adds one card on the edge the slide moved away from: Down fills the top row (y = 0), Up the
    /// bottom row, Right the left column and Left the right column. A random empty cell on that
    /// edge is chosen. The card is first placed two cell spacings beyond the edge, and
    /// AddCardToPosition then calls MoveToPosition toward the cell, so it enters from outside. For
    /// example, Down with free columns 1 and 3 picks one of them and starts 4.0 units above that
    /// cell.
    /// </summary>
    void SlideInNewCard(Card[,] cardGrid, SlideDirection dir, CardColour colour)
    {
        Card newCard = cardPool.GetPooledObject().GetComponent<Card>();
        newCard.gameObject.SetActive(true);
        //pick available spot in dir
        List<int> freeSpots = new List<int>();
        switch (dir)
        {
            case SlideDirection.Down:
                for (int x = 0; x < sizeX; x++)
                {
                    if (cardGrid[x, 0] == null)
                    {
                        freeSpots.Add(x);
                    }
                }
                int xPos = freeSpots[Random.Range(0, freeSpots.Count)];
                Vector3 newPos = positions[xPos, 0];
                // World y grows upward while rows run downward, so adding moves the card above the
                // top row.
                newPos.y += 2 * distanceBetweenCards.y;
                newCard.transform.position = newPos;
                AddCardToPosition(cardGrid, newCard, new IntVector2(xPos, 0), colour);
                break;
            case SlideDirection.Up:
                for (int x = 0; x < sizeX; x++)
                {
                    if (cardGrid[x, sizeY - 1] == null)
                    {
                        freeSpots.Add(x);
                    }
                }
                xPos = freeSpots[Random.Range(0, freeSpots.Count)];
                newPos = positions[xPos, sizeY - 1];
                newPos.y -= 2 * distanceBetweenCards.y;
                newCard.transform.position = newPos;
                AddCardToPosition(cardGrid, newCard, new IntVector2(xPos, sizeY - 1), colour);
                break;
            case SlideDirection.Right:
                for (int y = 0; y < sizeY; y++)
                {
                    if (cardGrid[0, y] == null)
                    {
                        freeSpots.Add(y);
                    }
                }
                int yPos = freeSpots[Random.Range(0, freeSpots.Count)];
                newPos = positions[0, yPos];
                newPos.x -= 2 * distanceBetweenCards.x;
                newCard.transform.position = newPos;
                AddCardToPosition(cardGrid, newCard, new IntVector2(0, yPos), colour);
                break;
            case SlideDirection.Left:
                for (int y = 0; y < sizeY; y++)
                {
                    if (cardGrid[sizeX - 1, y] == null)
                    {
                        freeSpots.Add(y);
                    }
                }
                yPos = freeSpots[Random.Range(0, freeSpots.Count)];
                newPos = positions[sizeX - 1, yPos];
                newPos.x += 2 * distanceBetweenCards.x;
                newCard.transform.position = newPos;
                AddCardToPosition(cardGrid, newCard, new IntVector2(sizeX - 1, yPos), colour);
                break;
        }
    }

    /// <summary>
    /// Calls Disappear on each white card and clears its cell, so the new-card step and the next
    /// turn see the cell as empty.
    /// </summary>
    void RemoveWhiteCards(Card[,] cardGrid)
    {
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (cardGrid[x, y] != null && cardGrid[x, y].Colour == CardColour.White)
                {
                    cardGrid[x, y].Disappear();
                    cardGrid[x, y] = null;
                }
            }
        }
    }

    /// <summary>
    /// The target is the card's stored GridPosition plus amount steps of GetIntVector2(dir). If a
    /// stationary card holds that cell, the mover joins its merge list and is not written to the
    /// grid; otherwise it takes the cell directly.
    /// </summary>
    void CompleteCardSlide(Card[,] cardGrid, Card card, SlideDirection dir, int amount, Dictionary<IntVector2, List<Card>> cardsToMerge)
    {
        IntVector2 targetGridPos = card.GridPosition + SlideDirections.GetIntVector2(dir) * amount;
        if (cardsToMerge.ContainsKey(targetGridPos))
        {
            cardsToMerge[targetGridPos].Add(card);
        }
        else
        {
            AddCardToPosition(cardGrid, card, targetGridPos, card.Colour);
        }
    }

    /// <summary>
    /// Resolves every merge list. Three cards become one card of AddColours' result, two cards
    /// become their pair result, and a single card is left where it was already placed. The first
    /// card of each list is kept at the cell with the new colour and the rest are deactivated,
    /// which makes them free again in the pool.
    /// </summary>
    void MergeCards(Card[,] newCards, Dictionary<IntVector2, List<Card>> cardsToMerge)
    {
        foreach (var gridPos in cardsToMerge.Keys)
        {
            if (cardsToMerge[gridPos].Count == 3)
            {
                CardColour colour = CardColours.AddColours(cardsToMerge[gridPos][0].Colour, cardsToMerge[gridPos][1].Colour, cardsToMerge[gridPos][2].Colour);
                // The kind of trio, and so its score, is judged from the first card's colour only.
                // For example, a white trio whose first card is secondary scores 50, and one whose
                // first card is not scores 20.
                if (colour == CardColour.White)
                {
                    //also award points for white
                    if (CardColours.SecondaryColours.Contains(cardsToMerge[gridPos][0].Colour))
                        game.AddScore(whiteCMYScore);
                    else
                        game.AddScore(whiteRGBScore);

                }
                else
                {
                    //award points for triple
                    if (CardColours.SecondaryColours.Contains(cardsToMerge[gridPos][0].Colour))
                        game.AddScore(tripleSecondaryScore);
                    else
                        game.AddScore(triplePrimaryScore);
                }
                // The surviving card is rewritten at its own cell with the merged colour; a white
                // result is cleared later by RemoveWhiteCards.
                AddCardToPosition(newCards, cardsToMerge[gridPos][0], gridPos, colour);
            }
            else if (cardsToMerge[gridPos].Count == 2)
            {
                //award points for pairs
                game.AddScore(primaryPairScore);
                AddCardToPosition(newCards, cardsToMerge[gridPos][0], gridPos, CardColours.AddColours(cardsToMerge[gridPos][0].Colour, cardsToMerge[gridPos][1].Colour, CardColour.Invalid));
            }
            else if (cardsToMerge[gridPos].Count > 1)
            {
                // Only counts of 1 to 3 are expected; a larger count is only logged, and the loop
                // below still deactivates its extra cards.
                Debug.LogError("Bad number of cards to merge: " + cardsToMerge[gridPos].Count);
            }
            // Starting at index 1 keeps the surviving first card active.
            for (int i = 1; i < cardsToMerge[gridPos].Count; i++)
            {
                cardsToMerge[gridPos][i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Cancels a preview by sending every card on the unchanged board back to its cell's stored
    /// position.
    /// </summary>
    void StopSlide()
    {
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (cards[x, y] != null)
                {
                    cards[x, y].MoveToPosition(positions[x, y]);
                }
            }
        }
    }
    void AddCardToPosition(Card[,] cardGrid, Card card, IntVector2 gridPos, CardColour colour)
    {
        AddCardToPosition(cardGrid, card, gridPos.x, gridPos.y, colour);
    }
    /// <summary>
    /// Writes the card into whichever grid array is passed (the live board or one under
    /// construction), tells the card its cell and colour, and starts its move to the cell's world
    /// position. It does not clear the card's previous cell.
    /// </summary>
    void AddCardToPosition(Card[,] cardGrid, Card card, int x, int y, CardColour colour)
    {
        cardGrid[x, y] = card;
        card.SetInGrid(new IntVector2(x, y), colour);
        card.MoveToPosition(positions[x, y]);
    }
    /// <summary>
    /// Ends the round through the Game component on the object tagged GameController, which shows
    /// the final score and waits for Fire1 to restart.
    /// </summary>
    void NoSlidesAvailable()
    {
        GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
        gameController.GetComponent<Game>().GameOver();
    }
    /// <summary>
    /// Fills positions column by column from the top-left point. Each step down a column subtracts
    /// 2.0 from y, and each new column restarts at the previous column's top cell plus 1.4 in x.
    /// With a top-left of (0, 0): [0,3] = (0, -6), [1,0] = (1.4, 0) and [3,3] = (4.2, -6). Taking a
    /// Vector2 leaves z at 0 until GiveGridPositionsZOffset runs.
    /// </summary>
    void GenerateGridPositions(Vector2 topLeftPos)
    {
        positions[0, 0] = topLeftPos;
        Vector2 currentPos = topLeftPos;
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                if (x == 0 && y == 0) continue;
                if (y != 0) currentPos.y -= distanceBetweenCards.y;
                positions[x,y] = currentPos;
            }
            currentPos = positions[x,0];
            currentPos.x += distanceBetweenCards.x;
        }
        
    }
    /// <summary>
    /// Spawns one background tile per cell, named by its indices and parented under this object.
    /// </summary>
    void GenerateBackgroundGrid()
    {
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                GameObject temp = (GameObject)Instantiate(gridObject, positions[x,y], Quaternion.identity);
                temp.name = "Grid[" + x + "," + y + "]";
                temp.transform.parent = transform;
            }
        }
    }
    /// <summary>
    /// Shifts every stored position in z; tiles already spawned keep their own z.
    /// </summary>
    void GiveGridPositionsZOffset(float zOffset)
    {
        for (int x = 0; x < sizeX; x++)
        {
            for (int y = 0; y < sizeY; y++)
            {
                positions[x,y] += new Vector3(0, 0, zOffset);
            }
        }
    }
}
