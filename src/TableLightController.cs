using System.Collections;
using UnityEngine;

/// <summary>
/// Switches the table light under a board slot. tableLights holds one TableLightObject per slot in
/// the order of GameController.slotTransforms: row by row from y 0, x running fastest.
/// </summary>
public class TableLightController : MonoBehaviour
{
    public TableLightObject[] tableLights;

    public IEnumerator CoToggleLight(int x, int y, bool on, float delay = 0f)
    {
        TableLightObject tableLight = tableLights[y * GameController.Instance.width + x];

        // The flicker that ToggleLight starts runs on the light object itself.
        yield return tableLight.ToggleLight(on, delay);
    }
}
