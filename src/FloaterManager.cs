/*
 * Spawns popups from the object pool named "Pool" and tracks which popup IDs are currently
 * showing. Text of exactly "!" or "?" spawns a guard popup, with "!" marked as positive. Any other
 * text spawns a Floater whose coroutine runs on this manager, and its color type names are
 * resolved through CardUIUtility.GetColor.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class FloaterManager : MonoBehaviour
{
    /// <summary>
    /// Each Floater adds its ID here when it appears and removes it when it starts to fade.
    /// </summary>
    public List<int> activeFloaters = new List<int>();

    public bool CheckIfLastFloaterIDIsActive(int floaterID)
    {
        if (activeFloaters.Contains(floaterID)) return true;
        return false;
    }

    public void AddFloater(string floaterText, string floaterTextColorType, string floaterColorType, Vector3 floaterPos, int cardID)
    {
        if (floaterText == "!" || floaterText == "?")
        {
            var gfc = PoolManager.Pools["Pool"].Spawn("GuardFloater").gameObject.GetComponent<GuardFloaterController>();
            var isPositive = false;
            if (floaterText == "!") isPositive = true;
            gfc.StartCoroutine(gfc.CoDisplay(CardUIUtility.GetColor(floaterTextColorType), floaterPos, cardID, isPositive));
            
        }
        else
        {
            var floaterObject = PoolManager.Pools["Pool"].Spawn("floater").gameObject.GetComponent<Floater>();
            StartCoroutine(floaterObject.CoCreateFloater(floaterText, CardUIUtility.GetColor(floaterTextColorType), CardUIUtility.GetColor(floaterColorType), floaterPos, cardID));
        }

    }
}
