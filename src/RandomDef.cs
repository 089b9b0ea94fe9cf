/*
 * An editor-created asset that lists candidate rotations and positions as Vector3 arrays.
 */
using System;
using UnityEngine;
using OHM.UnityToolkit;

/// <summary>
/// Random value definition.
/// </summary>
[CreateAssetMenu(fileName = "LevelDef", menuName = "ChambouleTout/New Random Def")]
public class RandomDef : ScriptableObject
{
    [SerializeField]
    public Vector3[] possibleRotations;

    [SerializeField]
    public Vector3[] possiblePositions;
}
