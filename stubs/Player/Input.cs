// Stand-in for Unity's player: the finger input of the `drag` and `pinch` commands, given to the engine's Input.
using System.Globalization;
using UnityEngine;

static partial class Player
{
    // `drag DX DY`: one finger goes down at the screen centre, moves DX, DY pixels in the next frame and lifts in
    // the frame after; the left mouse button follows it, as Unity simulates the mouse from touches.
    static void Drag(string[] words)
    {
        Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Vector2 end = start + new Vector2(Number(words[1]), Number(words[2]));
        Fingers(TouchPhase.Began, true, start);
        Fingers(TouchPhase.Moved, true, end);
        Fingers(TouchPhase.Ended, true, end);
        StandIn.SetTouches();
    }

    // `pinch SCALE`: two fingers go down 100 pixels either side of the screen centre, their spread is multiplied
    // by SCALE in the next frame, and they lift in the frame after.
    static void Pinch(string[] words)
    {
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), half = new Vector2(100, 0);
        Vector2 moved = half * Number(words[1]);
        Fingers(TouchPhase.Began, false, centre - half, centre + half);
        Fingers(TouchPhase.Moved, false, centre - moved, centre + moved);
        Fingers(TouchPhase.Ended, false, centre - moved, centre + moved);
        StandIn.SetTouches();
    }

    // One frame with these fingers down (ids 0, 1, ...) in this phase.
    static void Fingers(TouchPhase phase, bool mouse, params Vector2[] positions)
    {
        var touches = new Touch[positions.Length];
        for (int i = 0; i < positions.Length; i++)
            touches[i] = new Touch { fingerId = i, position = positions[i], phase = phase };
        StandIn.SetTouches(touches);
        StandIn.SetMousePosition(positions[0]);
        if (mouse) StandIn.SetMouseButton(0, phase != TouchPhase.Ended);
        StandIn.RunFrame(FrameTime);
    }

    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }
}
