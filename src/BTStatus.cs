/*
 * Three outcomes a status can report: Success, Failure or Running.
 */
using UnityEngine;

public enum BTStatus
{
    Success,
    Failure,
    Running
}
