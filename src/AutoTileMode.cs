/*
 * Names three auto-tiling modes: corner, slope and background.
 */
using UnityEngine;

public enum AutoTileMode
{
    Corner,
    Slope,
    Background
}
