/*
 * Holds a text line and divider for one statistics entry.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class StatisticSingleItemController : MonoBehaviour 
{
    public tk2dTextMesh text;
    public tk2dSprite divider;
}
