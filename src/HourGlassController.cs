using UnityEngine;
using GAF.Core;

/// <summary>
/// Holds the hourglass clip of the contract info panel; ContractsInfoUIController shows the time
/// left by stopping the clip at a frame from 0 to 100.
/// </summary>
public class HourGlassController : MonoBehaviour
{
    public GAFMovieClip hourglassClip;
}
