/*
 * Drives the two buttons of the contract play panel. Start routes their clicks to Play and
 * Equipment by message name and sets their localized labels. Play fetches a player ID and opens
 * the username menu when neither a username nor an ID is stored. Otherwise it records the selected
 * contract, builds that contract's seeded deck and leaves for the game. Equipment records the
 * contract and leaves for the equipment scene. Both exits stop any playing theme music, save
 * preferences and go through the loading scene.
 */
using Assets.SampleClassLibrary.SeededDeck;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class ContractsPlayUIController : MonoBehaviour {

    public tk2dTextMesh timeLeftText;

    public tk2dUIItem playButton;
    public tk2dTextMesh playButtonText;

    public tk2dUIItem equipmentButton;
    public tk2dTextMesh equipmentButtonText;

    public ContractsMenuController contractsMenuController;
    public SeededDeckCreator seededDeckCreator;
    public GameObject UsernameMenuPrefab;

    private void Start() {
        playButton.sendMessageTarget = gameObject;
        // tk2dUIItem calls the method named here on the target through SendMessage, so renaming
        // Play or Equipment silently breaks the click.
        playButton.SendMessageOnClickMethodName = "Play";

        equipmentButton.sendMessageTarget = gameObject;
        equipmentButton.SendMessageOnClickMethodName = "Equipment";

        playButtonText.SetText(LanguageManager.GetText("button.play"));
        equipmentButtonText.SetText(LanguageManager.GetText("guildmaster.equipment"));
    }

    public void Play() {
        // Disables the "button" group before either branch runs; within this class it is turned
        // back on only by the failed-request path of CoLoadUsernameMenu.
        UIUtility.ToggleButtons(false, "button");

        // The username menu opens only when both keys are empty; a stored username or a stored ID
        // on its own is enough to start the contract.
        if (string.IsNullOrEmpty(ObscuredPrefs.GetString("username")) && string.IsNullOrEmpty(ObscuredPrefs.GetString("ID"))) {
            StartCoroutine(CoLoadUsernameMenu());
        }
        else {
            var id = contractsMenuController.contractsInfoUIController.currentInfoCard.ID;

            ObscuredPrefs.SetInt("currentContractID", id);
            ObscuredPrefs.SetString("gameMode", "contract");
            HeistDataManager.Instance.currentHeistID = -2;

            // The deck seed is the decimal text of the unlock year, month, day and contract ID
            // joined and parsed back as an int, so it depends only on the unlock date and the ID;
            // with month 1, day 12 and ID 2 the string is the four year digits followed by "1122".
            DateTime time = Convert.ToDateTime(ContractsManager.Instance.currentContracts.contracts[id].unlockDate);
            string seed = time.Year.ToString();
            seed += time.Month.ToString();
            seed += time.Day.ToString();
            seed += id.ToString();

            ObscuredPrefs.SetString("contractDeck", seededDeckCreator.GetSeededDeckJson(Int32.Parse(seed)));

            // Persists the contract ID, game mode and deck before the scene change so the next
            // scene can read them.
            ObscuredPrefs.Save();

            if (AudioController.IsPlaying("theme")) {
                AudioController.Stop ("theme", 1f);
            }

            if (AudioController.IsPlaying("hideoutTheme")) {
                AudioController.Stop ("hideoutTheme", 1f);
            }

            // The real target is stored under sceneToLoad and the intermediate "LoadScene" is
            // loaded instead.
            ObscuredPrefs.SetString("sceneToLoad", "GameScene");
            LoadManager.Instance.LoadScene("LoadScene", 250);
        }
    }

    private void Equipment() {
        // Flags the equipment visit as coming from contracts and stores the selected contract ID
        // for the scene loaded next.
        ObscuredPrefs.SetBool("contractEquipment", true);
        ObscuredPrefs.SetInt("currentContractID", contractsMenuController.contractsInfoUIController.currentInfoCard.ID);
        ObscuredPrefs.SetString("sceneToLoad", "GuildMasterScene");
        ObscuredPrefs.Save();

        if (AudioController.IsPlaying("theme")) {
            AudioController.Stop ("theme", 1f);
        }

        if (AudioController.IsPlaying("hideoutTheme")) {
            AudioController.Stop ("hideoutTheme", 1f);
        }

        LoadManager.Instance.LoadScene("LoadScene", 250);
    }

    private IEnumerator CoLoadUsernameMenu() {
        // Keeps the contract buttons disabled while the ID request is pending.
        UIUtility.ToggleButtons(false, "contractUIButton");

        string url = "http://game-server.example/Matchagon/Daily/getID.php";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null) {
            var response = www.text;
            // Strips every whitespace character, including a trailing newline, from the response
            // before it is stored as the ID.
            string ID = Regex.Replace(response, @"\s+", String.Empty);
            ObscuredPrefs.SetString ("ID", ID);
            ObscuredPrefs.Save();

            ContractsUsernameMenuController usernameMenu = Instantiate(UsernameMenuPrefab).GetComponent<ContractsUsernameMenuController>();
            // Places the menu at y 1800 and clears its done flag before Setup hands this
            // controller to it.
            usernameMenu.transform.localPosition = new Vector3(0f, 1800f, 0f);
            usernameMenu.usernameInputDone = false;
            usernameMenu.Setup(this);
        }
        else {
            // Both the "button" and "contractUIButton" groups are re-enabled after a failed request.
            UIUtility.ToggleButtons(true, "button");
            UIUtility.ToggleButtons(true, "contractUIButton");
        }

        yield return null;
    }
}
