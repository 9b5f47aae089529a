/*
 * Marks an equipment card's upgrade as completed when play reports it. It then saves locally,
 * triggers a cloud save and shows a notification menu under GameController's anchor. It reads
 * EquipmentDataManager.Instance, which must already hold loaded data.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class EquipmentUpgradeManager : MonoBehaviour {
	
    public static EquipmentUpgradeManager Instance { get; private set; }

    void Start()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }


	public void ReportUpgradeComplete(Card.CardType equipmentCardType, int upgradeID){

		// Progress is not recorded in tutorial or replay game modes.
		if (ObscuredPrefs.GetString("gameMode") != "tutorial" && ObscuredPrefs.GetString("gameMode") != "replay")
		{
			foreach (var equipmentCard in EquipmentDataManager.Instance.equipment.equipmentCards)
			{
				if (equipmentCard.name == equipmentCardType.ToString() && bool.Parse(equipmentCard.isUnlocked))
				{
					bool hasFoundAUpgrade = false;
					// The scan stops at the first upgrade that is either not completed or
					// completed but not upgraded. Only if that upgrade is uncompleted and its
					// index equals upgradeID is it marked. For example, with upgrade 0 completed
					// and upgraded and upgrade 1 open, upgradeID 1 is recorded but upgradeID 2 is
					// ignored.
					for (int i = 0; i < equipmentCard.upgrade.Count; i++)
					{
						if (!hasFoundAUpgrade)
						{
							if (!bool.Parse(equipmentCard.upgrade[i].isCompleted))
							{
								if (i == upgradeID)
								{
									equipmentCard.upgrade[upgradeID].isCompleted = "true";
									EquipmentDataManager.Instance.Save();
									CloudSaveManager.Instance.SaveCurrentSaveWithProgressCheck();
									GameObject notif = Instantiate(Resources.Load("UpgradeCompleteMenu")) as GameObject;
									notif.transform.parent = GameController.Instance.GameAnchor;
									UpgradeCompleteMenuController notifController = notif.GetComponent<UpgradeCompleteMenuController>();
									notifController.StartCoroutine(notifController.CoDisplay(equipmentCardType, upgradeID));
									hasFoundAUpgrade = true;
								}
								else
								{
									hasFoundAUpgrade = true;
								}
							}
							else if (!bool.Parse(equipmentCard.upgrade[i].isUpgraded))
							{
								hasFoundAUpgrade = true;
							}
						}
					}

				}
			}
		}
	}

}
