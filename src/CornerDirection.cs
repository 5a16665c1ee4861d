/*
 * Names a corner's diagonal direction: none, forward slash or backward slash.
 */
using UnityEngine;

public enum CornerDirection
{
    None,
    ForwardSlash,
    BackwardSlash
}
