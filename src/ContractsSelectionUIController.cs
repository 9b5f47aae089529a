/*
 * Fills the contract thief slots and selects a contract. Setup spawns a pooled thief card for each
 * empty slot, binding slot i to contract i. Each card gets its thief sprite or a locked sprite,
 * and its slot gets the localized thief name. Setup then makes the last selected contract, or
 * contract 0, the current card and refreshes the info and score panels. Filled slots are kept, so
 * later calls only redo the selection.
 */
using PathologicalGames;
using UnityEngine;
using System.Collections.Generic;

public class ContractsSelectionUIController : MonoBehaviour {

    public ContractsMenuController contractsMenuController;
    public Transform[] thiefSlots;
    public HideoutThiefItemController[] currentThiefCards = new HideoutThiefItemController[3];
    public List<tk2dTextMesh> thiefNameTexts = new List<tk2dTextMesh>();

    public void Setup(bool isFirstSetup = false) {
        // i indexes thiefSlots, currentThiefCards, thiefNameTexts and the contracts list, so
        // thiefSlots must not be longer than any of the others.
        for ( int i = 0; i < thiefSlots.Length; i++) {
            if (currentThiefCards[i] == null) {
                HideoutThiefItemController tmp = PoolManager.Pools["Pool"].Spawn("HideoutThiefItem").gameObject.GetComponent<HideoutThiefItemController>();
                tmp.gameObject.transform.parent = thiefSlots[i];
                tmp.gameObject.transform.localPosition = Vector3.zero;
                int thiefID = ContractsManager.Instance.currentContracts.contracts[i].thiefID;

                tmp.MoveCardToLayer(10);

                // Locked is the default; only an unlocked contract replaces it with the sprite for
                // its thief ID.
                tmp.image.SetSprite("thiefLocked");

                if (ContractsManager.Instance.currentContracts.contracts[i].isUnlocked) {
                    tmp.image.SetSprite("thief" + thiefID);
                }

                tmp.ID = i;
                tmp.thiefID = thiefID;
                tmp.name = ThiefDataManager.Instance.thieves.thief[thiefID].name + " / " + i;

                thiefNameTexts[i].SetTextWithMaxLines(LanguageManager.GetText("cardType." + ThiefDataManager.Instance.thieves.thief[tmp.thiefID].name),1);
                currentThiefCards[i] = tmp;
            }
        }

        var a = 0;

        // The stored index has to point at a filled slot, since its card is used without a null
        // check.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("lastSelectedContract")) {
            a = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("lastSelectedContract");
        }
        contractsMenuController.contractsInfoUIController.currentInfoCard = currentThiefCards[a];
        contractsMenuController.contractsInfoUIController.UpdateInfoUI(currentThiefCards[a],a, true);

        contractsMenuController.contractsScoreUIController.UpdateScoreUI();
    }
}
