/*
 * Turns screen taps and drags into touch effects and stage events. Each frame reads either the
 * touches or, when there are none, the left mouse button. A counted touch is a new press outside
 * any UI Button, or a drag of at least MOVE_TOUCH_DISTANCE world units from the last counted point
 * of the same finger. Each counted touch spawns an effect and dispatches "stage_touch_per", and
 * any frame with one or more counted touches adds one to touchCount. Cheers turns that count into
 * milestone events, and a gap of more than TOUCH_COUNT_TIMEOUT seconds starts the count over.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchScreenEffects : MonoBehaviour
{
    public const float MOVE_TOUCH_DISTANCE = 1.6f;
    public const int TOUCH_COUNT_TO_LEVEL_UP = 100;
    public const int TOUCH_COUNT_BEGIN_CHEERAS = 10;
    public const float TOUCH_COUNT_TIMEOUT = 3f;

    public GameObject effectPrefab;
    public GraphicRaycaster raycaster;

    /// <summary>
    /// Counted frames since the last reset; touchCheersLastCount is the value at the last cheer
    /// event.
    /// </summary>
    private int touchCount;
    private int touchCheersLastCount;
    private float lastTouchTime;
    /// <summary>
    /// Last counted world position for each touch finger id; the mouse uses the key -100.
    /// </summary>
    private Dictionary<int, Vector3> lastPositions = new Dictionary<int, Vector3>();

    /// <summary>
    /// Input is polled every frame, so no Began phase is missed.
    /// </summary>
    void Update()
    {
        HandleTouch();
    }

    /// <summary>
    /// With no raycaster no press is blocked. Otherwise a press counts as on a button only when an
    /// object hit by the UI raycast has a Button component itself.
    /// </summary>
    private bool IsPositionInButton(Vector3 position)
    {
        if (raycaster == null)
        {
            return false;
        }

        var ped = new PointerEventData(null);
        ped.position = position;

        List<RaycastResult> results = new List<RaycastResult>();
        raycaster.Raycast(ped, results);

        foreach (var result in results)
        {
            if (result.gameObject.GetComponent<Button>() != null)
            {
                return true;
            }
        }

        return false;
    }

    private void HandleTouch()
    {
        if (Input.touchCount == 0)
        {
            HandleMouse();
            return;
        }

        bool hasClicked = false;
        // Several fingers in one frame can each spawn an effect, but hasClicked makes the frame
        // add only one to touchCount.
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);

            Vector3 realTouchPosition = Camera.main.ScreenToWorldPoint(touch.position);

            // A Moved touch counts only after a Began or an earlier move has recorded a position
            // for that finger.
            if ((touch.phase == TouchPhase.Began && !IsPositionInButton(touch.position)) ||
                (touch.phase == TouchPhase.Moved && isMovedDistanceReached(touch.fingerId, realTouchPosition)))
            {
                // Called before lastTouchTime is updated, so it measures the gap since the
                // previous counted touch.
                ClearTouchCountOnTimeout();

                // add effect
                ShowEffect(realTouchPosition);

                Reg.EventDispatcher.DispatchEvent("stage_touch_per");

                // Replaces this finger's reference point, so the next drag is measured from here.
                if (lastPositions.ContainsKey(touch.fingerId))
                {
                    lastPositions.Remove(touch.fingerId);
                }
                lastPositions.Add(touch.fingerId, realTouchPosition);

                hasClicked = true;

                lastTouchTime = Time.realtimeSinceStartup;
            }

            // Ended or canceled fingers lose their stored point, so a reused id has to start with
            // a new press.
            if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
            {
                if (lastPositions.ContainsKey(touch.fingerId))
                {
                    lastPositions.Remove(touch.fingerId);
                }
            }
        }

        if (hasClicked)
        {
            touchCount++;
        }

        // Runs every frame, including frames with no counted touch.
        Cheers();
    }

    void HandleMouse()
    {
        // Nothing happens unless the left button is held.
        if (!Input.GetMouseButton(0))
        {
            return;
        }

        var hasClicked = false;

        var realTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        var fingerId = -100;
        // The press check only passes on the frame the button goes down; while it is held, a drag
        // of 1.6 world units from the stored point counts again.
        if ((Input.GetMouseButtonDown(0) && !IsPositionInButton(Input.mousePosition)) ||
                (isMovedDistanceReached(fingerId, realTouchPosition)))
        {
            ClearTouchCountOnTimeout();

            // add effect
            ShowEffect(realTouchPosition);

            Reg.EventDispatcher.DispatchEvent("stage_touch_per");

            if (lastPositions.ContainsKey(fingerId))
            {
                lastPositions.Remove(fingerId);
            }
            lastPositions.Add(fingerId, realTouchPosition);

            hasClicked = true;

            lastTouchTime = Time.realtimeSinceStartup;
        }

        if (hasClicked)
        {
            touchCount++;
        }

        Cheers();
    }

    /// <summary>
    /// The effect is parented to this object and destroyed by a Timer.ScheduleRealtime callback
    /// after 2 seconds.
    /// </summary>
    void ShowEffect(Vector3 touchPosition)
    {
        var effect = Instantiate<GameObject>(effectPrefab, transform);
        effect.transform.position = touchPosition;
        Timer.ScheduleRealtime(2f, () =>
        {
            Destroy(effect);
        }, this);
    }

    bool isMovedDistanceReached(int fingerId, Vector3 currentPosition)
    {
        if (lastPositions.Count == 0)
        {
            return false;
        }

        if (!lastPositions.ContainsKey(fingerId))
        {
            return false;
        }

        var lastPosition = lastPositions[fingerId];
        var distance = Vector3.Distance(lastPosition, currentPosition);

        return distance >= MOVE_TOUCH_DISTANCE;
    }

    /// <summary>
    /// One cheer event fires for every 10 counted frames since the last cheer. For example, counts
    /// 10, 20 and up to 90 each dispatch "stage_touch_count_up"; at 100 "stage_touch_count_reach_1"
    /// fires instead and everything resets.
    /// </summary>
    void Cheers()
    {
        if (touchCount >= TOUCH_COUNT_TO_LEVEL_UP)
        {
            Reg.EventDispatcher.DispatchEvent("stage_touch_count_reach_1");
            ResetTouchCount();
        }
        else if (touchCount - touchCheersLastCount >= TOUCH_COUNT_BEGIN_CHEERAS)
        {
            touchCheersLastCount = touchCount;
            Reg.EventDispatcher.DispatchEvent("stage_touch_count_up");
        }
    }

    /// <summary>
    /// Uses real time, so slowing the game's time scale does not lengthen the 3 s window.
    /// </summary>
    void ClearTouchCountOnTimeout()
    {
        if (Time.realtimeSinceStartup - lastTouchTime > TOUCH_COUNT_TIMEOUT)
        {
            ResetTouchCount();
        }
    }

    void ResetTouchCount()
    {
        touchCheersLastCount = 0;
        lastTouchTime = 0;
        touchCount = 0;
    }
}
