/*
 * Lays out the in-game table UI when the scene loads and refreshes its counters. Awake sends
 * pause-button clicks to Pause and shifts anchors by screen height and iPhone X layout. It also
 * swaps the table decorations for each game mode stored in ObscuredPrefs. Pause opens a pooled
 * pause menu only when the mode's conditions allow. UpdateDeckDisplay and UpdateMultiplierUI read
 * their values from GameController.
 */
using UnityEngine;
using SimpleJSON;
using PathologicalGames;
using HeistDataModules;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIController : MonoBehaviour
{
    public tk2dUIItem pauseButton;
    public tk2dTextMesh deckText;
    public tk2dTextMesh tutorialText;
    public tk2dSprite deckIcon;
    public tk2dSprite multiplierIcon;
    public tk2dTextMesh multiplierText;
    public PauseMenuController pauseMenuController;
    public Transform cardSlotsAnchor;
    public Transform cardAnchor;
    public Transform tableBgAnchor;
    public Transform arm;
    public Transform inventory;
    public Transform overlay;
    public tk2dSprite tableIcon;
    public Transform tableDecoL;
    public Transform tableDecoR;
    public Transform tableDecoT;
    public tk2dSprite[] tableTiles;


    void Awake()
    {
        // The button calls by method name, so renaming Pause breaks the click.
        pauseButton.sendMessageTarget = gameObject;
        pauseButton.SendMessageOnClickMethodName = "Pause";

        // A height of 1920 keeps the scene positions. 2048 or 1024 lowers the card slots, card
        // anchor and table background by 20, and any other height lowers them by 130.
        if(UIUtility.GetScreenHeight() == 1920){
            //DO NOTHING
        }else if(UIUtility.GetScreenHeight() == 2048 || UIUtility.GetScreenHeight() == 1024){
            cardSlotsAnchor.localPosition = new Vector3(cardSlotsAnchor.localPosition.x,cardSlotsAnchor.localPosition.y-20,cardSlotsAnchor.localPosition.z);
            cardAnchor.localPosition = new Vector3(cardAnchor.localPosition.x,cardAnchor.localPosition.y-20,cardAnchor.localPosition.z);
            tableBgAnchor.localPosition = new Vector3(tableBgAnchor.localPosition.x,tableBgAnchor.localPosition.y-20,tableBgAnchor.localPosition.z);
        }else{
            cardSlotsAnchor.localPosition = new Vector3(cardSlotsAnchor.localPosition.x,cardSlotsAnchor.localPosition.y-130,cardSlotsAnchor.localPosition.z);
            cardAnchor.localPosition = new Vector3(cardAnchor.localPosition.x,cardAnchor.localPosition.y-130,cardAnchor.localPosition.z);
            tableBgAnchor.localPosition = new Vector3(tableBgAnchor.localPosition.x,tableBgAnchor.localPosition.y-130,tableBgAnchor.localPosition.z);
        }

        // This is added on top of the height shift. On an iPhone X with another height, the card
        // anchors drop 130 + 100 = 230 in total. The arm and inventory drop 239, and the overlay
        // drops 125 with its x forced to 0. The decorations, icons and pause button are placed at
        // absolute positions.
        if(UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex){
            cardSlotsAnchor.localPosition = new Vector3(cardSlotsAnchor.localPosition.x,cardSlotsAnchor.localPosition.y-100,cardSlotsAnchor.localPosition.z);
            cardAnchor.localPosition = new Vector3(cardAnchor.localPosition.x,cardAnchor.localPosition.y-100,cardAnchor.localPosition.z);

            arm.localPosition = new Vector3(arm.localPosition.x,arm.localPosition.y-239,arm.localPosition.z);
            inventory.localPosition = new Vector3(inventory.localPosition.x,inventory.localPosition.y-239,inventory.localPosition.z);
            overlay.localPosition = new Vector3(0,overlay.localPosition.y-125,overlay.localPosition.z);

            tableDecoL.localPosition = new Vector3(tableDecoL.localPosition.x,-832,tableDecoL.localPosition.z);
            tableDecoR.localPosition = new Vector3(tableDecoR.localPosition.x,-1535,tableDecoR.localPosition.z);

            tableIcon.transform.localPosition = new Vector3(tableIcon.transform.localPosition.x,-1865,tableIcon.transform.localPosition.z);

            deckText.transform.localPosition = new Vector3(-493,-95,deckText.transform.localPosition.z);
            deckIcon.transform.localPosition = new Vector3(-554,-75,deckIcon.transform.localPosition.z);

            pauseButton.transform.localPosition = new Vector3(523,-54,pauseButton.transform.localPosition.z);

            multiplierIcon.transform.localPosition = new Vector3(-18,-278,multiplierIcon.transform.localPosition.z);
            multiplierText.transform.localPosition = new Vector3(17,-258,multiplierText.transform.localPosition.z);

            // Commit applies the new anchor to the text mesh before the text is moved.
            tutorialText.anchor = TextAnchor.MiddleCenter;
            tutorialText.Commit();
            tutorialText.transform.localPosition = new Vector3(0,-150,tutorialText.transform.localPosition.z);
        }

        if(ObscuredPrefs.GetString("gameMode") == "tutorial"){
            deckText.gameObject.SetActive(false);
            deckIcon.gameObject.SetActive(false);
        }

        if(ObscuredPrefs.GetString("gameMode") == "normal"){
            // Normal mode picks the table icon by heist ID, so heist 4 gives "tableIcon4".
            tableIcon.SetSprite("tableIcon" + HeistDataManager.Instance.currentHeistID);
        }

        // The top decoration is hidden by default. Only contract mode shows it and swaps both side
        // sprites, while daily mode swaps only the left one.
        tableDecoT.gameObject.SetActive(false);
        if(ObscuredPrefs.GetString("gameMode") == "contract"){
            tableDecoT.gameObject.SetActive(true);
            tableDecoL.GetComponent<tk2dSprite>().SetSprite("tableItemsContractL");
            tableDecoR.GetComponent<tk2dSprite>().SetSprite("tableItemsContractR");
        }

        if(ObscuredPrefs.GetString("gameMode") == "daily"){
            tableDecoL.GetComponent<tk2dSprite>().SetSprite("tableItemsDaily");
        }

    }

    public void Pause(){
        // && binds tighter than ||, so a menu opens in tutorial regardless of canTap. Otherwise it
        // opens outside replay when canTap is true, and in replay only when the replay controller
        // allows pausing.
        if(ObscuredPrefs.GetString("gameMode") == "tutorial" || GameController.Instance.canTap && ObscuredPrefs.GetString("gameMode") != "replay" || (ObscuredPrefs.GetString("gameMode") == "replay" && GameController.Instance.replayController.canPause)){
            // isPaused is set in every mode, not only in replay. Disabling the collider stops
            // further taps from spawning a second menu, and nothing here turns it back on.
            GameController.Instance.replayController.isPaused = true;
            pauseButton.GetComponent<BoxCollider>().enabled = false;
            pauseMenuController = PoolManager.Pools["Pool"].Spawn("PauseMenu").GetComponent<PauseMenuController>();
            pauseMenuController.transform.parent = GameController.Instance.GameAnchor;
            // The menu starts at x -400 and 1.5 screen heights below the anchor, so a 1920 height
            // gives y -2880. The open animation then runs as a coroutine on this component.
            pauseMenuController.transform.localPosition = new Vector3(-400,-UIUtility.GetScreenHeight() * 1.5f,0);
            StartCoroutine(pauseMenuController.CoToggleMenu(true));
        }
    }

    /// <summary>
    /// A count of zero or more is shown directly, so 0 shows "0". The default -1, or any negative
    /// value, shows the deck creator's size instead.
    /// </summary>
    public void UpdateDeckDisplay(int count = -1){
        if(count >= 0){
            deckText.SetText(count.ToString());
        }else{
            deckText.SetText(GameController.Instance.deckCreator.GetDeckSize());
        }
    }

    public void UpdateMultiplierUI(){
        multiplierText.SetText(GameController.Instance.cardMultiplier.ToString());
    }

}
