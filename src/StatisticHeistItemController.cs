/*
 * Holds text and divider references for one heist statistics row.
 */
using UnityEngine;

public class StatisticHeistItemController : MonoBehaviour 
{
    public tk2dTextMesh heistNameText;
    public tk2dTextMesh heistDataText;
    public tk2dTextMesh heistRatioText;
    public tk2dSprite divider;
}
