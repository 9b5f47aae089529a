using UnityEngine;

/// <summary>
/// Opening the menu builds the thief cards through Setup(true). The other references are there for
/// the controllers that look them up through this one.
/// </summary>
public class ContractsMenuController : MonoBehaviour
{
    public ContractsSelectionUIController contractsSelectionUIController;
    public ContractsScoreUIController contractsScoreUIController;
    public ContractsInfoUIController contractsInfoUIController;
    public ContractsLayerManager contractsLayerManager;

    public Transform backButton;
    public Transform lootButton;

    private void Start()
    {
        contractsSelectionUIController.Setup(true);
        // The load overlay is hidden by each scene's own controller, as in the map and vault.
        LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(250));
    }
}
