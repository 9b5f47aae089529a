/*
 * Arrow buttons step the shown contract through the three cards, one index at a time. Each step
 * points the info controller at the card in that slot, redraws the info and score panels, and
 * hides whichever arrow would step past index 0 or 2.
 */
using UnityEngine;

public class ContractsInteractionController : MonoBehaviour
{
    public ContractsInfoUIController contractsInfoUIController;
    public ContractsSelectionUIController contractsSelectionUIController;
    public ContractsScoreUIController contractsScoreUIController;
    public tk2dUIItem buttonRight;
    public tk2dUIItem buttonLeft;

    /// <summary>
    /// buttonRight is wired to Left, which moves to the next higher index, and buttonLeft to Right,
    /// which moves lower. The starting card hides the arrow that has no neighbour.
    /// </summary>
    void Start()
    {
        buttonRight.sendMessageTarget = this.gameObject;
        buttonRight.SendMessageOnClickMethodName = "Left";

        buttonLeft.sendMessageTarget = this.gameObject;
        buttonLeft.SendMessageOnClickMethodName = "Right";

        if (contractsInfoUIController.currentInfoCard.ID == 2)
        {
            buttonRight.gameObject.SetActive(false);
        }
        if (contractsInfoUIController.currentInfoCard.ID == 0)
        {
            buttonLeft.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// No bounds check here; the index stays within 0 to 2 only because buttonRight is hidden on
    /// the last card.
    /// </summary>
    void Left()
    {
        AudioController.Play("hideoutSelectThief");

        int newID = contractsInfoUIController.currentInfoCard.ID;
        newID++;

        contractsInfoUIController.currentInfoCard = contractsSelectionUIController.currentThiefCards[newID];
        contractsInfoUIController.UpdateInfoUI(contractsInfoUIController.currentInfoCard, newID);
        contractsScoreUIController.UpdateScoreUI();

        // Index 0 shows only buttonRight, 1 shows both, and 2 shows only buttonLeft.
        if (newID == 0)
        {
            buttonRight.gameObject.SetActive(true);
            buttonLeft.gameObject.SetActive(false);
        }
        else if (newID == 1)
        {
            buttonLeft.gameObject.SetActive(true);
            buttonRight.gameObject.SetActive(true);
        }
        else
        {
            buttonLeft.gameObject.SetActive(true);
            buttonRight.gameObject.SetActive(false);
        }
    }

    void Right()
    {
        AudioController.Play("hideoutSelectThief");

        int newID = contractsInfoUIController.currentInfoCard.ID;
        newID--;

        contractsInfoUIController.currentInfoCard = contractsSelectionUIController.currentThiefCards[newID];
        contractsInfoUIController.UpdateInfoUI(contractsInfoUIController.currentInfoCard, newID);
        contractsScoreUIController.UpdateScoreUI();

        if (newID == 0)
        {
            buttonRight.gameObject.SetActive(true);
            buttonLeft.gameObject.SetActive(false);
        }
        else if (newID == 1)
        {
            buttonLeft.gameObject.SetActive(true);
            buttonRight.gameObject.SetActive(true);
        }
        else
        {
            buttonLeft.gameObject.SetActive(true);
            buttonRight.gameObject.SetActive(false);
        }
    }
}
