/*
 * Runs a guild master screen that switches between equipment, thieves and chests panels by
 * tweening their transforms, and can leave for other scenes. Awake routes button clicks by method
 * name to the private handlers and fits the UI to the screen height and ratio. It then shows the
 * last saved panel, or equipment when the contract flag is set, without animation through
 * ShowMenu. Start swaps the background music and calls Setup on the three panel controllers. A
 * panel switch runs CoToggleMenu, which shakes the view, slides the old panel out, drops the new
 * one in, then updates currentGuildMasterMenu and sets canTap back.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class GuildMasterController : MonoBehaviour
{
    /// <summary>
    /// OpenEquipment and OpenChests clear this before a switch, and only the end of CoToggleMenu
    /// sets it again, so those taps are ignored while a switch animates.
    /// </summary>
    public bool canTap;
    public bool needToConfirmLoot;
    public bool isCardUnlock;
    [SerializeField]
    private GuildMasterInteractionController guildMasterInteractionController;
    public GuildMasterSelectionController guildMasterEquipmentController;
    public GuildMasterSelectionController guildMasterThievesController;
    public GuildMasterChestController guildMasterChestController;
    public GuildMasterAnimationController guildMasterAnimationController;
    public tk2dUIItem equipmentButton;
    public tk2dTextMesh equipmentButtonText;
    public tk2dUIItem thievesButton;
    public tk2dUIItem chestsButton;
    public tk2dTextMesh chestsButtonText;
    public tk2dUIItem mapButton;
    public tk2dUIItem closeButton;
    /// <summary>
    /// CoToggleMenu reads this to pick which panel to slide out, and changes it only after the new
    /// panel has dropped in.
    /// </summary>
    public GuildMasterController.GuildMasterMenu currentGuildMasterMenu;
    public Transform UIAnchor, UIInventory, Inventory, Thieves, Equipment, Chests;
    public Transform Shaker;
    public Transform scrollArrowL, scrollArrowR;
    /// <summary>
    /// Lets only one CoShake run at a time; a call made while another shake runs ends at once
    /// without moving anything.
    /// </summary>
    private bool canShake = true;
    public tk2dSpriteCollectionData cardEquipmentCollection;
    public tk2dSpriteCollectionData cardChestCollection;
    public Transform guildMaster;

    private void OpenEquipment()
    {
        // Does nothing if the equipment panel is already shown. Clearing canTap here stops a
        // second tap from starting an overlapping toggle.
        if (currentGuildMasterMenu != GuildMasterMenu.equipment && canTap)
        {
            canTap = false;
            StartCoroutine(CoToggleMenu(GuildMasterMenu.equipment));
        }
    }

    private void OpenThieves()
    {
        if (currentGuildMasterMenu != GuildMasterMenu.thieves)
        {
            StartCoroutine(CoToggleMenu(GuildMasterMenu.thieves));
        }
    }

    private void OpenChests()
    {
        if (currentGuildMasterMenu != GuildMasterMenu.chests && canTap)
        {
            canTap = false;
            StartCoroutine(CoToggleMenu(GuildMasterMenu.chests));
        }
    }

    private void Close()
    {
        // Fades the guild theme out over one second and fades atmo2 in, the same as Map does.
        if (AudioController.IsPlaying("guildMasterTheme"))
        {
            AudioController.Stop("guildMasterTheme", 1f);
        }
        AudioController.Play("atmo2").FadeIn(1f);
        // After a contract visit the player goes back to HideoutScene and the flag is cleared and
        // saved. Otherwise the next scene is MainScene.
        if (ObscuredPrefs.GetBool("contractEquipment"))
        {
            ObscuredPrefs.SetString("sceneToLoad", "HideoutScene");
            ObscuredPrefs.SetBool("contractEquipment", false);
            ObscuredPrefs.Save();
        }
        else
        {
            ObscuredPrefs.SetString("sceneToLoad", "MainScene");
        }

        // The target scene name goes into prefs and the loading scene opens. The layer passed is
        // ten above the one LayerManager reports as next highest.
        LoadManager.Instance.LoadScene("LoadScene", GetComponent<LayerManager>().GetNextHighestSortLayer() + 10);
    }

    private void Map()
    {
        if (AudioController.IsPlaying("guildMasterTheme"))
        {
            AudioController.Stop("guildMasterTheme", 1f);
        }
        AudioController.Play("atmo2").FadeIn(1f);
        ObscuredPrefs.SetString("sceneToLoad", "MapScene");
        LoadManager.Instance.LoadScene("LoadScene", GetComponent<LayerManager>().GetNextHighestSortLayer() + 10);
    }

    private IEnumerator CoToggleMenu(GuildMasterMenu menuToOpen)
    {
        // The choice is saved before any animation starts, so Awake restores this panel even if
        // the scene is left during the switch.
        ObscuredPrefs.SetInt("lastGuildMasterMenu", (int)menuToOpen);
        ObscuredPrefs.Save();

        // The animation runs as a coroutine on the animation controller, so it plays alongside the
        // 0.6 s waits below.
        guildMasterAnimationController.StartCoroutine(guildMasterAnimationController.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.menu));

        yield return new WaitForSeconds(0.6f);

        StartCoroutine(CoShake(10f, 0.1f));

        yield return new WaitForSeconds(0.6f);

        AudioController.Play("swoosh");

        // Slide-out target y. For example, with UIAnchor at y -1920, yPos = (-1920 - 200) * -1 =
        // 2120.
        float yPos = (UIAnchor.localPosition.y - 200f) * -1f;
        // Slide-out phase, chosen by the panel still shown. Inventory leaves too only when the
        // target is chests, because chests are shown without it. A switch between equipment and
        // thieves leaves Inventory where it is.
        switch (currentGuildMasterMenu)
        {
            case GuildMasterMenu.chests:
                {
                    HOTween.To(Chests, 0.5f, "localPosition", new Vector3(0f, yPos, 0f), false, EaseType.EaseInOutSine, 0f);
                    break;
                }
            case GuildMasterMenu.equipment:
                {
                    if (menuToOpen == GuildMasterMenu.chests)
                    {
                        HOTween.To(Inventory, 0.5f, "localPosition", new Vector3(0f, yPos, 0f), false, EaseType.EaseInOutSine, 0f);
                        HOTween.To(Equipment, 0.5f, "localPosition", new Vector3(0f, yPos, 0f), false, EaseType.EaseInOutSine, 0f);
                    }
                    else
                    {
                        HOTween.To(Equipment, 0.5f, "localPosition", new Vector3(0f, yPos, 0f), false, EaseType.EaseInOutSine, 0f);
                    }
                    break;
                }
            case GuildMasterMenu.thieves:
                {
                    if (menuToOpen == GuildMasterMenu.chests)
                    {
                        HOTween.To(Inventory, 0.5f, "localPosition", new Vector3(0f, yPos, 0f), false, EaseType.EaseInOutSine, 0f);
                        HOTween.To(Thieves, 0.5f, "localPosition", new Vector3(0f, yPos, 0f), false, EaseType.EaseInOutSine, 0f);
                    }
                    else
                    {
                        HOTween.To(Thieves, 0.5f, "localPosition", new Vector3(0f, yPos, 0f), false, EaseType.EaseInOutSine, 0f);
                    }
                    break;
                }
        }

        // Waits for the 0.5 s slide-out tweens to finish before the drop-in starts.
        yield return new WaitForSeconds(0.5f);

        AudioController.Play("menuRope");

        // speed is both the drop-in tween length and the wait after it, so the two stay in step if
        // it is changed.
        float speed = 1f;
        EaseType ease = EaseType.EaseInExpo;
        switch (menuToOpen)
        {
            case GuildMasterMenu.equipment:
                {
                    // Coming from chests, Inventory was moved away, so it returns to 0 along with
                    // the panel at 480. These are the same positions ShowMenu sets.
                    if (currentGuildMasterMenu == GuildMasterMenu.chests)
                    {
                        HOTween.To(Inventory, speed, "localPosition", new Vector3(0f, 0f, 0f), false, ease, 0f);
                        HOTween.To(Equipment, speed, "localPosition", new Vector3(0f, 480f, 0f), false, ease, 0f);
                    }
                    else
                    {
                        HOTween.To(Equipment, speed, "localPosition", new Vector3(0f, 480f, 0f), false, ease, 0f);
                    }
                    break;
                }
            case GuildMasterMenu.thieves:
                {
                    if (currentGuildMasterMenu == GuildMasterMenu.chests)
                    {
                        HOTween.To(Inventory, speed, "localPosition", new Vector3(0f, 0f, 0f), false, ease, 0f);
                        HOTween.To(Thieves, speed, "localPosition", new Vector3(0f, 480f, 0f), false, ease, 0f);
                    }
                    else
                    {
                        HOTween.To(Thieves, speed, "localPosition", new Vector3(0f, 480f, 0f), false, ease, 0f);
                    }
                    break;
                }
            case GuildMasterMenu.chests:
                {
                    // Only Chests moves here; Inventory stays where the slide-out put it.
                    HOTween.To(Chests, speed, "localPosition", new Vector3(0f, 0f, 0f), false, ease, 0f);
                    break;
                }
        }

        yield return new WaitForSeconds(speed);

        StartCoroutine(CoShake(10f, 0.3f));

        AudioController.Play("menuDrop");

        // Updated only now, so both switches above saw the old menu. canTap is set back last,
        // after the state is consistent.
        currentGuildMasterMenu = menuToOpen;

        canTap = true;
    }

    /// <summary>
    /// Instant version of a switch, used by Awake. It saves the choice and sets positions directly,
    /// and it moves only the panels that should be visible.
    /// </summary>
    private void ShowMenu(GuildMasterMenu menuToOpen)
    {
        ObscuredPrefs.SetInt("lastGuildMasterMenu", (int)menuToOpen);
        ObscuredPrefs.Save();

        currentGuildMasterMenu = menuToOpen;
        switch (menuToOpen)
        {
            case GuildMasterMenu.equipment:
                {
                    Inventory.localPosition = new Vector3(0f, 0f, 0f);
                    Equipment.localPosition = new Vector3(0f, 480f, 0f);
                    break;
                }
            case GuildMasterMenu.thieves:
                {
                    Inventory.localPosition = new Vector3(0f, 0f, 0f);
                    Thieves.localPosition = new Vector3(0f, 480f, 0f);
                    break;
                }
            case GuildMasterMenu.chests:
                {
                    Chests.localPosition = new Vector3(0f, 0f, 0f);
                    break;
                }
        }
    }

    /// <summary>
    /// Jitters Shaker's local x and y by random offsets of up to magnitude each frame, then puts it
    /// back where it started.
    /// </summary>
    public IEnumerator CoShake(float magnitude, float duration)
    {
        if (canShake)
        {
            canShake = false;
            GameObject anker = Shaker.gameObject;

            float elapsed = 0f;
            Vector3 originalCamPos = anker.transform.localPosition;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / duration;
                // Full strength for the first 75% of duration, then a linear fall to zero. For
                // example, at 0.5 the clamp gives 0 so damper is 1; at 0.875 damper is 0.5; at 1
                // it is 0.
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0f, 1.0f);

                // map value to [-1, 1]
                float x = Random.value * 2.0f - 1.0f;
                float y = Random.value * 2.0f - 1.0f;
                x *= magnitude * damper;
                y *= magnitude * damper;

                anker.transform.localPosition = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

                yield return null;
            }

            // Because canShake blocks overlapping shakes, the position saved above was never taken
            // in the middle of another shake.
            anker.transform.localPosition = originalCamPos;
            canShake = true;
        }
    }

    // Awake is called before Start--good for Monobehavior initialization
    private void Awake()
    {
        // tk2dUIItem calls the named method on this GameObject by message, which is how these
        // private handlers get their clicks.
        equipmentButton.sendMessageTarget = gameObject;
        equipmentButton.SendMessageOnClickMethodName = "OpenEquipment";
        chestsButton.sendMessageTarget = gameObject;
        chestsButton.SendMessageOnClickMethodName = "OpenChests";
        closeButton.sendMessageTarget = gameObject;
        closeButton.SendMessageOnClickMethodName = "Close";
        mapButton.sendMessageTarget = gameObject;
        mapButton.SendMessageOnClickMethodName = "Map";

        chestsButtonText.SetText(LanguageManager.GetText("guildmaster.chests"));
        equipmentButtonText.SetText(LanguageManager.GetText("guildmaster.equipment"));

        float screenHeight = UIUtility.GetScreenHeight();
        // The anchor starts one full screen height down; CoToggleMenu's yPos comes from this
        // value.
        UIAnchor.localPosition = new Vector3(UIAnchor.localPosition.x, -screenHeight, UIAnchor.localPosition.z);

        // Exact matches only; other heights keep the master's scene position.
        if (UIUtility.GetScreenHeight() == 1920f)
        {
            guildMaster.localPosition = new Vector3(0f, 255f, 0f);
        }
        else if (UIUtility.GetScreenHeight() == 2048f)
        {
            guildMaster.localPosition = new Vector3(0f, 145f, 0f);
        }
        // On tall screens, with a ratio of 2 or more, the master moves down by half the screen
        // offset and the anchor by the full offset.
        if (UIUtility.GetScreenRatio() >= 2f)
        {
            guildMaster.localPosition = new Vector3(0f, guildMaster.localPosition.y - UIUtility.GetScreenOffset() / 2f, 0f);
            UIAnchor.transform.localPosition = new Vector3(UIAnchor.localPosition.x, UIAnchor.localPosition.y - UIUtility.GetScreenOffset(), UIAnchor.localPosition.z);
        }

        // During a contract visit the map, chests and equipment buttons are hidden and the
        // equipment panel is forced, whatever was saved.
        if (ObscuredPrefs.GetBool("contractEquipment"))
        {
            mapButton.gameObject.SetActive(false);
            chestsButton.gameObject.SetActive(false);
            equipmentButton.gameObject.SetActive(false);
            ShowMenu(GuildMasterMenu.equipment);
        }
        else
        {
            if (ObscuredPrefs.HasKey("lastGuildMasterMenu"))
            {
                // The stored int is cast straight to the enum. A value outside 0 to 2 matches no
                // case in ShowMenu, so no panel is placed.
                ShowMenu((GuildMasterMenu)ObscuredPrefs.GetInt("lastGuildMasterMenu"));
            }
            else
            {
                ShowMenu(GuildMasterMenu.equipment);
            }
        }
    }

    // Use this for initialization
    private void Start()
    {
        if (AudioController.IsPlaying("atmo3"))
        {
            AudioController.Stop("atmo3", 1f);
        }
        if (AudioController.IsPlaying("atmo2"))
        {
            AudioController.Stop("atmo2", 1f);
        }
        if (AudioController.IsPlaying("theme"))
        {
            AudioController.Stop("theme", 1f);
        }
        if (AudioController.IsPlaying("gameTheme"))
        {
            AudioController.Stop("gameTheme", 1f);
        }

        // The guild theme is skipped when the Music category volume is zero, but the other tracks
        // are still stopped.
        if (AudioController.GetCategoryVolume("Music") != 0f)
        {
            AudioController.Play("guildMasterTheme", 0.7f, 0f, Random.Range(0, 60)).FadeIn(1f);
        }

        // The panel controllers are set up in Start, after Awake has placed the panels.
        Setup();
    }

    private void Setup()
    {
        guildMasterEquipmentController.Setup();
        guildMasterThievesController.Setup();
        guildMasterChestController.Setup();
    }

    /// <summary>
    /// Saved to prefs as an int, so reordering these members changes what a saved value restores.
    /// </summary>
    public enum GuildMasterMenu
    {
        equipment,
        thieves,
        chests
    }
}
