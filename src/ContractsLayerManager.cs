/*
 * Hands out sorting orders rising by 10 from 60, so each newly raised card draws above the last;
 * the reset puts every card back on 60.
 */
using UnityEngine;

public class ContractsLayerManager : MonoBehaviour
{
    public ContractsSelectionUIController contractsSelectionUIController;
    public int highestSortingLayer = 60;

    public int GetNextHighestSortLayer()
    {
        highestSortingLayer += 10;
        return highestSortingLayer;
    }

    public void ResetSortingLayers()
    {
        highestSortingLayer = 60;
        foreach (HideoutThiefItemController thief in contractsSelectionUIController.currentThiefCards)
        {
            thief.MoveCardToLayer(highestSortingLayer);
        }
    }
}
