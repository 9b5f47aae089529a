/*
 * Holds the locked-panel widgets that ContractsInfoUIController fills, fades and wires.
 */
using UnityEngine;

public class ContractsLockUIController : MonoBehaviour
{
    public tk2dTextMesh lockDescText;
    public tk2dSlicedSprite progressBar;
    public tk2dSprite progressBarBg;
    public tk2dUIItem unlockButton;
    public tk2dSprite unlockButtonSprite;
    public tk2dTextMesh progressText;
    public IndicatorAnimation indicatorAnimation;
}
