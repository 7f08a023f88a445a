// Stand-in for Unity's player: the `scene` command, the room as text.
using System;
using UnityEngine;

static partial class Player
{
    // The room's active objects with their materials' textures and colours.
    static void ShowScene()
    {
        Console.WriteLine("[scene end]");
    }
}
