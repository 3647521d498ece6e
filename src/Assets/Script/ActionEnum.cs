/*
 * Enumerates seven action identifiers: left and right movement, jump, crouch, kick, gather and
 * reload.
 */
using UnityEngine;

public enum ActionEnum
{
    MoveLeft,
    MoveRight,
    Jump,
    Crouch,
    Kick,
    Gather,
    Reload
}
