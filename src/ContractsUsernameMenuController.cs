using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text.RegularExpressions;

/// <summary>
/// Asks for the name used by the contract highscores; Setup must be called with its controller
/// before either button is used.
/// </summary>
public class ContractsUsernameMenuController : MonoBehaviour {

    private string usernameInput;
    public tk2dUITextInput textInput;
    public tk2dUIItem okButton;
    public tk2dUIItem cancleButton;
    public tk2dTextMesh descText;
    public tk2dTextMesh emptyText;
    public bool usernameInputDone = false;
    private ContractsPlayUIController contractsPlayUIController;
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

    public void Setup (ContractsPlayUIController cPUC) {
        contractsPlayUIController = cPUC;
        StartCoroutine (CoToggleMenu (true));
    }

    /// <summary>
    /// Cancelling clears the fetched ID, so the next Play asks for a name again, and gives the
    /// contract screen its buttons back.
    /// </summary>
    public void Cancle () {
        ObscuredPrefs.SetString ("ID", string.Empty);
        ObscuredPrefs.Save ();

        UIUtility.ToggleButtons (true, "button");
        UIUtility.ToggleButtons (true, "contractUIButton");
        StartCoroutine (CoToggleMenu (false));
    }

    private void UpdateInputText () {
        usernameInput = textInput.Text;
    }

    /// <summary>
    /// An empty field does nothing; otherwise the name is cleaned as the daily's is, saved, and the
    /// contract is played.
    /// </summary>
    private void SaveUserName () {
        usernameInput = textInput.Text;
        if (!string.IsNullOrEmpty (usernameInput)) {
            string text = Regex.Replace (usernameInput, @"\s+", string.Empty);
            text = Regex.Replace (text, "[^0-9a-zA-Z]+", string.Empty);

            ObscuredPrefs.SetString ("username", text);
            ObscuredPrefs.Save ();
            usernameInputDone = true;
            contractsPlayUIController.Play ();
            StartCoroutine (CoToggleMenu (false));
        }
    }

    public IEnumerator CoToggleMenu (bool display) {
        if (display) {
            menuRopeAnimationController.StartCoroutine (menuRopeAnimationController.CoSwingMenu ());
            HOTween.To (transform, 1f, "localPosition", new Vector3 (0, 0, 0), false, EaseType.EaseOutBack, 0);
        } else {
            HOTween.To (transform, 0.5f, "localPosition", new Vector3 (0, 3100, 0), false, EaseType.EaseInBack, 0);
            yield return new WaitForSeconds (0.5f);
            Destroy (this.gameObject);
        }
    }
}
