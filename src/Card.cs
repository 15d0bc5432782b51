/*
 * A grid card that stores its colour and grid position, shows that colour through a child light,
 * and slides toward a target point over several frames. The grid sets both values through
 * SetInGrid. ChangeColour uses the light found in Awake and looks the tint up in CardColours, so
 * both must be ready before it is called. MoveToPosition restarts the movement so only the latest
 * target is followed, and Disappear deactivates the card, which clears its grid position.
 */
using UnityEngine;
using System.Collections;

public class Card : MonoBehaviour
{
    Light cardLight;

    public CardColour Colour { get; private set; }
    public IntVector2 GridPosition { get; private set; }

    //Animatable Variables
    float topSpeed = 0.3f;
    Vector3 desiredPosition = new Vector3();

    void Awake()
    {
        cardLight = GetComponentInChildren<Light>();
    }

    //Called by CardGrid
    public void SetInGrid(IntVector2 gridPosition, CardColour colour)
    {
        GridPosition = gridPosition;
        ChangeColour(colour);
    }

    public void Disappear()
    {
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        GridPosition = null;
    }

    public void MoveToPosition(Vector3 position)
    {
        desiredPosition = position;
        
        // Stopping by name first keeps a single coroutine running; two at once would each step the
        // card every frame.
        StopCoroutine("TranslateToPosition");
        StartCoroutine("TranslateToPosition");
    }

    IEnumerator TranslateToPosition()
    {
        // Steps a fixed topSpeed per frame, not scaled by time; e.g. x going from 0 to 1 passes
        // 0.3, 0.6 and 0.9, then snaps to exactly 1, which lets the loop end.
        while(transform.position != desiredPosition)
        {
            Vector3 newPos = transform.position;
            
            //If close to position, snap to it
            if(Mathf.Abs(transform.position.x - desiredPosition.x) < topSpeed)
                newPos.x = desiredPosition.x;
            //move towards it
            else if(transform.position.x < desiredPosition.x)
                newPos.x += topSpeed;
            else if(transform.position.x > desiredPosition.x)
                newPos.x -= topSpeed;

            //If close to position, snap to it
            if(Mathf.Abs(transform.position.y - desiredPosition.y) < topSpeed)
                newPos.y = desiredPosition.y;
            //move towards it
            else if(transform.position.y < desiredPosition.y)
                newPos.y += topSpeed;
            else if(transform.position.y > desiredPosition.y)
                newPos.y -= topSpeed;

            //We don't do z, since perspective camera

            newPos.z = desiredPosition.z;
            transform.position = newPos;

            yield return null;
        }
    }

    public void ChangeColour(CardColour newColour)
    {
        Colour = newColour;
        cardLight.color = CardColours.Get(Colour);
    }
}
