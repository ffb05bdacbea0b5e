/*
 * Each frame it reads mouse button 0 and every touch, records the start and end points, and lets
 * checkSwipe choose one of four PlayerController moves.
 */
using UnityEngine;

/// <summary>
/// Turns a mouse drag or touch drag into one PlayerController move once it travels more than 100
/// pixels. swipeStart holds the press position and swipeEnd the latest one.
/// </summary>
public class Swipe : MonoBehaviour
{
    Vector2 swipeEnd, swipeStart;
    /// <summary>
    /// When false, every Moved phase checks against the same start point, so one long drag can
    /// trigger a move on many frames.
    /// </summary>
    public bool detectSwipeOnlyAfterRelease = true;
    Vector2 deltaSwipe = new Vector2();
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            swipeEnd = Input.mousePosition;
            swipeStart = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            swipeEnd = Input.mousePosition;
            checkSwipe();
        }
        // Detect touch begin
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                swipeStart = touch.position;
                swipeEnd = touch.position;
            }
            // Detect move
            if (touch.phase == TouchPhase.Moved && !detectSwipeOnlyAfterRelease)
            {
                swipeEnd = touch.position;

                checkSwipe();
            }

            //Detect end
            if (touch.phase == TouchPhase.Ended)
            {
                swipeEnd = touch.position;
                checkSwipe();
            }
            
        }
    }

    void checkSwipe()
    {
        deltaSwipe.x = swipeEnd.x - swipeStart.x;
        deltaSwipe.y = swipeEnd.y - swipeStart.y;
        // Exactly 100 does not count: a drag of (80, 60) has magnitude 100 and does nothing.
        if (deltaSwipe.magnitude > 100)
        {
            // The larger axis wins, and a tie goes to vertical. A drag of (-150, 40) exceeds 100
            // and is mostly horizontal, so it moves left.
            if (Mathf.Abs(deltaSwipe.x) > Mathf.Abs(deltaSwipe.y))
            {
                if (deltaSwipe.x < 0)
                {
                    OnSwipeLeft();
                }
                else
                {
                    OnSwipeRight();
                }
            }
            else
            {
                // Screen y grows upward, so a positive y delta means up.
                if(deltaSwipe.y > 0)
                {OnSwipeUp();
                }
                else { OnSwipeDown(); }
            }
        }
    }

    void OnSwipeUp()
    {
        PlayerController.instance.Up();

    }
    void OnSwipeDown()
    {
        PlayerController.instance.Down();

    }
    void OnSwipeLeft()
    {
        PlayerController.instance.Left();
    }
    void OnSwipeRight()
    {
        PlayerController.instance.Right();
    }
}
