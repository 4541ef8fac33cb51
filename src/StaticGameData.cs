/*
 * Holds fixed game values, read elsewhere as Game.instance.staticGameData.values.
 */
using System;
using UnityEngine;

[Serializable]
public class StaticGameData
{
    public GameValues values;
}
