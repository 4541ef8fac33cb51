/*
 * Maps string keys to behaviour tree nodes; the map starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviourTree;

[Serializable]
public class AIData
{
    public Dictionary<string, IBTNode> behaviours = new Dictionary<string, IBTNode>();
}
