/*
 * Asks for a username for the daily heist. Start wires the text field and both buttons to this
 * object by method name. Setup stores the DailyHeistController and slides the menu in.
 * SaveUserName cleans the input, stores it and starts the daily load. Cancle clears the daily
 * prefs and gives input back to the main UI. Both paths slide the menu up and destroy it.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text.RegularExpressions;

public class UsernameMenuController : MonoBehaviour {

    private string usernameInput;
    public tk2dUITextInput textInput;
    public tk2dUIItem okButton;
    public tk2dUIItem cancleButton;
    public tk2dTextMesh descText;
    public tk2dTextMesh emptyText;
    public bool usernameInputDone = false;
    private DailyHeistController dailyHeistController;
    public MenuRopeAnimationController menuRopeAnimationController;

    private void Start () {
        this.name = "UsernameMenu";
        textInput.SendMessageTarget = gameObject;
        textInput.SendMessageOnTextChangeMethodName = "UpdateInputText";
        okButton.sendMessageTarget = gameObject;
        okButton.SendMessageOnClickMethodName = "SaveUserName";
        cancleButton.sendMessageTarget = gameObject;
        cancleButton.SendMessageOnClickMethodName = "Cancle";

        descText.SetText (LanguageManager.GetText ("daily.username.desc"));
        emptyText.SetText (LanguageManager.GetText ("daily.username.input"));
    }

    public void Setup (DailyHeistController dHC) {
        dailyHeistController = dHC;
        StartCoroutine (CoToggleMenu (true));
    }

    /// <summary>
    /// Cancelling resets the daily state: the deck flag becomes false and the fixed time and ID
    /// become empty strings.
    /// </summary>
    public void Cancle () {
        //RESET DAILY
        ObscuredPrefs.SetBool ("hasDoneDailyDeck", false);
        ObscuredPrefs.SetString ("fixedDailyTime", string.Empty);
        ObscuredPrefs.SetString ("ID", string.Empty);
        ObscuredPrefs.Save ();

        dailyHeistController.ToggleMainUIInteraction (true);
        StartCoroutine (CoToggleMenu (false));
    }

    private void UpdateInputText () {
        // The field is mirrored on every text-change message.
        usernameInput = textInput.Text;
    }

    private void SaveUserName () {
        //update input before save
        usernameInput = textInput.Text;
        if (!string.IsNullOrEmpty (usernameInput)) {
            // Whitespace goes first, then everything except ASCII letters and digits, e.g. "Ab
            // c9!" becomes "Abc9!" and then "Abc9". An input of only spaces or symbols passes the
            // empty check and is stored as an empty string.
            string text = Regex.Replace (usernameInput, @"\s+", string.Empty);
            text = Regex.Replace (text, "[^0-9a-zA-Z]+", string.Empty);

            ObscuredPrefs.SetString ("username", text);
            ObscuredPrefs.Save ();
            usernameInputDone = true;
            // The coroutine runs on the daily controller, so it keeps going after this menu is
            // destroyed.
            dailyHeistController.StartCoroutine (dailyHeistController.CoLoadDaily ());
            StartCoroutine (CoToggleMenu (false));
        }
    }

    public IEnumerator CoToggleMenu (bool display) {
        if (display) {
            menuRopeAnimationController.StartCoroutine (menuRopeAnimationController.CoSwingMenu ());
            HOTween.To (transform, 1f, "localPosition", new Vector3 (0, 0, 0), false, EaseType.EaseOutBack, 0);
        } else {
            // Unlike the statistics panel, this menu doesn't toggle any buttons when it opens or
            // closes.
            HOTween.To (transform, 0.5f, "localPosition", new Vector3 (0, 3100, 0), false, EaseType.EaseInBack, 0);
            yield return new WaitForSeconds (0.5f);
            Destroy (this.gameObject);
        }
    }
}
