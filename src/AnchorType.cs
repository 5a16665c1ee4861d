/*
 * Names ten anchor choices: the parent, or one of nine camera grid positions.
 */
using UnityEngine;

public enum AnchorType
{
    Parent,
    CameraUpperLeft,
    CameraUpperMiddle,
    CameraUpperRight,
    CameraMiddleLeft,
    CameraMiddleCenter,
    CameraMiddleRight,
    CameraLowerLeft,
    CameraLowerCenter,
    CameraLowerRight
}
