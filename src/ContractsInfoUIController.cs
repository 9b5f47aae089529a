/*
 * Shows the selected contract: the thief's description, sorted equipment icons, a slot marker slid
 * to the card's position, and either a countdown for an unlocked contract or the requirement text
 * and progress bar for a locked one. UpdateInfoUI picks the branch from the contract's isUnlocked
 * flag. When the bar reaches 100 percent, the unlock button is routed to Unlock, which records a
 * 24-hour window, saves, deducts stolen goods and calls UpdateInfoUI again. CoUpdateContractTimer
 * and Unlock read currentInfoCard, so it must point at the shown card. contractTimer and
 * canUpdateTimer keep one countdown running and let it end on expiry.
 */
using Holoville.HOTween;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ContractsInfoUIController : MonoBehaviour
{
    public tk2dTextMesh thiefDescText;
    public HideoutThiefItemController currentInfoCard;
    public ContractsPlayUIController contractsPlayUIController;
    public ContractsLockUIController contractsLockUIController;
    public ContractsMenuController contractsMenuController;
    /// <summary>
    /// Handle of the running countdown; UpdateInfoUI stops it before starting another, so only one
    /// coroutine writes the time-left text.
    /// </summary>
    Coroutine contractTimer;

    public Transform thiefSlotUI;
    public tk2dSprite[] equipmentIcons;

    public GameObject SigilPartPrefab;
    public GameObject ShakeAnchor;
    public GameObject thiefOverlay;

    public HourGlassController hourGlassController;
    /// <summary>
    /// Loop flag for CoUpdateContractTimer; the coroutine clears it once the contract expires, and
    /// UpdateInfoUI sets it again before each new start.
    /// </summary>
    public bool canUpdateTimer = true;

    /// <summary>
    /// Resting local position of the hourglass; the locked view parks it 2000 units higher and the
    /// unlocked view puts it back here.
    /// </summary>
    Vector3 hourGlassPos = new Vector3(-880, 730, 0);

    /// <summary>
    /// thiefItem.ID indexes the contract list, while thiefSlotID only picks the marker's x from
    /// {600, 0, -600}, so it must be 0 to 2. With skipAnimation the marker snaps into place and the
    /// texts are made transparent so CoFadeInUI can fade them back in.
    /// </summary>
    public void UpdateInfoUI(HideoutThiefItemController thiefItem, int thiefSlotID, bool skipAnimation = false)
    {
        // The description and equipment come from the thief stored in the contract, not from the
        // card itself.
        int thiefIDForInfoCard = ContractsManager.Instance.currentContracts.contracts[thiefItem.ID].thiefID;

        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("lastSelectedContract", thiefItem.ID);
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();

        thiefDescText.SetTextWithMaxLines(LanguageManager.GetText("contract.desc." + ThiefDataManager.Instance.thieves.thief[thiefIDForInfoCard].name), 2);

        // All icons are reset first, so slots past the new thief's equipment list do not keep the
        // previous thief's sprites.
        for (int i = 0; i < equipmentIcons.Length; i++)
        {
            equipmentIcons[i].SetSprite("equipmentCardIconEmpty");
        }

        List<string> strings = ThiefDataManager.Instance.thieves.thief[thiefIDForInfoCard].selectedEquipmentCards.Split(',').ToList();
        // Numeric entries end up in numeric order, so the icon order does not depend on how the
        // list was saved.
        strings.Sort(new MixedNumbersAndStringsComparer());

        for (int i = 0; i < strings.Count; i++)
        {
            // An empty entry still takes an icon slot but leaves it on the empty sprite; an empty
            // string sorts ahead of digit strings, so such slots come first.
            if (!string.IsNullOrEmpty(strings[i]))
            {
                equipmentIcons[i].SetSprite("equipmentCardIcon" + strings[i]);
            }
        }

        int[] xPosArray = { 600, 0, -600 };

        // Snaps when skipping animation, otherwise slides over 0.3 seconds; only x changes.
        if (skipAnimation)
        {
            thiefSlotUI.transform.localPosition = new Vector3(xPosArray[thiefSlotID], thiefSlotUI.transform.localPosition.y, thiefSlotUI.transform.localPosition.z);
        }
        else
        {
            HOTween.To(thiefSlotUI.transform, 0.3f, "localPosition", new Vector3(xPosArray[thiefSlotID], thiefSlotUI.transform.localPosition.y, thiefSlotUI.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
        }

        // Faded back in by CoFadeInDescUI, 2.5 seconds after CoFadeInUI starts.
        if (skipAnimation)
        {
            thiefDescText.color = new Color(thiefDescText.color.r, thiefDescText.color.g, thiefDescText.color.b, 0);
        }

        if (ContractsManager.Instance.currentContracts.contracts[thiefItem.ID].isUnlocked)
        {
            contractsLockUIController.gameObject.SetActive(false);
            contractsPlayUIController.gameObject.SetActive(true);

            if (skipAnimation)
            {
                contractsPlayUIController.timeLeftText.color = new Color(contractsPlayUIController.timeLeftText.color.r, contractsPlayUIController.timeLeftText.color.g, contractsPlayUIController.timeLeftText.color.b, 0);
                StartCoroutine(CoFadeInUI());
            }

            // A countdown left from the previously shown contract would keep writing its own time,
            // so it is stopped before the new one starts.
            if (contractTimer != null)
            {
                StopCoroutine(contractTimer);
                contractTimer = null;
            }

            hourGlassController.transform.localPosition = hourGlassPos;

            // Reset first, because an expired contract ends the previous countdown by leaving this
            // flag false.
            canUpdateTimer = true;
            contractTimer = StartCoroutine(CoUpdateContractTimer());
        }
        else
        {
            if (contractTimer != null)
            {
                StopCoroutine(contractTimer);
                contractTimer = null;
            }

            contractsLockUIController.gameObject.SetActive(true);
            contractsPlayUIController.gameObject.SetActive(false);

            hourGlassController.transform.localPosition = new Vector3(hourGlassPos.x, hourGlassPos.y + 2000, hourGlassPos.z);

            if (skipAnimation)
            {
                contractsLockUIController.lockDescText.color = new Color(contractsLockUIController.lockDescText.color.r, contractsLockUIController.lockDescText.color.g, contractsLockUIController.lockDescText.color.b, 0);
                contractsLockUIController.progressText.color = new Color(contractsLockUIController.progressText.color.r, contractsLockUIController.progressText.color.g, contractsLockUIController.progressText.color.b, 0);

                contractsLockUIController.progressBar.color = new Color(1, 1, 1, 0);
                contractsLockUIController.progressBarBg.color = new Color(1, 1, 1, 0);

                StartCoroutine(CoFadeInUI());
            }

            // The button stays hidden unless UpdateBarUI below finds the requirement fully met.
            contractsLockUIController.unlockButton.gameObject.SetActive(false);

            string text = string.Empty;

            // The requirement reads 'amount,heists'. The amount is a plain total or 'count/value'
            // for goods of a given value, and the heist part is one heist ID, two IDs joined by
            // '|', or 'any'. For example, '5/200,1|4' becomes: steal 5 stolen goods with a value
            // of 200 from heist 1's name or heist 4's name.
            string[] unlockRequirement = ContractsManager.Instance.currentContracts.contracts[thiefItem.ID].unlockRequirement.Split(',');

            if (unlockRequirement[0].Contains("/"))
            {
                string[] splitContractInfo = unlockRequirement[0].Split('/');
                text += LanguageManager.GetText("contract.steal");
                text += " ";
                text += splitContractInfo[0] + " ";
                text += LanguageManager.GetText("contract.stolenGoodsWithValueOf");
                text += " " + splitContractInfo[1] + " ";
                text += LanguageManager.GetText("contract.from") + " ";
            }
            else
            {
                text += LanguageManager.GetText("contract.steal") + " ";
                text += LanguageManager.GetText("contract.aTotalOf");
                text += " " + unlockRequirement[0] + " ";
                text += LanguageManager.GetText("contract.from") + " ";
            }

            // The heist part becomes one heist name, two names joined by the localized 'or', or
            // the any-heist text, each ending with a period.
            if (unlockRequirement[1].Contains("|"))
            {
                string[] splitContractInfo = unlockRequirement[1].Split('|');
                text += LanguageManager.GetText("heist." + splitContractInfo[0] + ".name");
                text += " " + LanguageManager.GetText("contract.or") + " ";
                text += LanguageManager.GetText("heist." + splitContractInfo[1] + ".name") + ".";
            }
            else if (unlockRequirement[1] == "any")
            {
                text += LanguageManager.GetText("contract.anyHeist") + ".";
            }
            else
            {
                text += LanguageManager.GetText("heist." + unlockRequirement[1] + ".name") + ".";
            }

            contractsLockUIController.lockDescText.SetTextWithMaxLines(string.Empty, 1);
            contractsLockUIController.lockDescText.SetTextWithMaxLines(text, 4);

            // Progress follows the same split: a 'count/value' amount counts only goods of that
            // value from the listed heists, while a plain amount counts all stolen goods from
            // them.
            if (unlockRequirement[0].Contains("/"))
            {
                string[] splitContractInfo = unlockRequirement[0].Split('/');
                int amountNeeded = int.Parse(splitContractInfo[0]);

                if (unlockRequirement[1].Contains("|"))
                {
                    string[] splitHeist = unlockRequirement[1].Split('|');
                    List<int> heists = new List<int>();
                    heists.Add(int.Parse(splitHeist[0]));
                    heists.Add(int.Parse(splitHeist[1]));
                    int amountAvailable = StolenGoodsManager.Instance.GetAmountOfStolenGoodsFromHeistsWithValue(heists, int.Parse(splitContractInfo[1]));
                    UpdateBarUI(amountNeeded, amountAvailable);
                }
                else if (unlockRequirement[1] == "any")
                {
                    List<int> heists = new List<int>();
                    // With a value filter, 'any' lists every heist by parsing its ID string, so
                    // heist IDs must be numeric.
                    foreach (Heist heist in HeistDataManager.Instance.heists.heist)
                    {
                        heists.Add(int.Parse(heist.ID));
                    }
                    int amountAvailable = StolenGoodsManager.Instance.GetAmountOfStolenGoodsFromHeistsWithValue(heists, int.Parse(splitContractInfo[1]));
                    UpdateBarUI(amountNeeded, amountAvailable);
                }
                else
                {
                    List<int> heists = new List<int>();
                    heists.Add(int.Parse(unlockRequirement[1]));
                    int amountAvailable = StolenGoodsManager.Instance.GetAmountOfStolenGoodsFromHeistsWithValue(heists, int.Parse(splitContractInfo[1]));
                    UpdateBarUI(amountNeeded, amountAvailable);

                }
            }
            else
            {
                int amountNeeded = int.Parse(unlockRequirement[0]);

                if (unlockRequirement[1].Contains("|"))
                {
                    string[] splitHeist = unlockRequirement[1].Split('|');
                    List<int> heists = new List<int>();
                    heists.Add(int.Parse(splitHeist[0]));
                    heists.Add(int.Parse(splitHeist[1]));
                    int amountAvailable = StolenGoodsManager.Instance.GetTotalAmountOfStolenGoodsFromHeist(heists);
                    UpdateBarUI(amountNeeded, amountAvailable);
                }
                else if (unlockRequirement[1] == "any")
                {
                    int amountAvailable = StolenGoodsManager.Instance.GetTotalAmountOfStolenGoods();
                    UpdateBarUI(amountNeeded, amountAvailable);
                }
                else
                {
                    List<int> heists = new List<int>();
                    heists.Add(int.Parse(unlockRequirement[1]));
                    int amountAvailable = StolenGoodsManager.Instance.GetTotalAmountOfStolenGoodsFromHeist(heists);
                    UpdateBarUI(amountNeeded, amountAvailable);
                }
            }
        }
    }

    /// <summary>
    /// Turns the count into a percentage capped at 100 and scales it to the 377-wide bar, never
    /// narrower than 40. For example, 3 of 15 gives 20 percent and width 75.4, while 1 of 15 gives
    /// 7 percent, 26.39, which is raised to 40.
    /// </summary>
    void UpdateBarUI(int amountNeeded, int amountAvailable)
    {
        float rawProgress = ((float)amountAvailable / (float)amountNeeded) * 100;
        int progress = Mathf.RoundToInt(rawProgress);
        if (progress > 100)
        {
            progress = 100;
        }
        float progressBarWidth = 377;
        float barProgress = (progress * progressBarWidth) / 100f;
        if (barProgress < 40)
        {
            barProgress = 40;
        }
        contractsLockUIController.progressBar.dimensions = new Vector2(barProgress, contractsLockUIController.progressBar.dimensions.y);

        // At full progress the button appears and its click is sent by message to this object's
        // Unlock method, so that method name must match the string.
        if (progress == 100)
        {
            contractsLockUIController.unlockButton.gameObject.SetActive(true);
            contractsLockUIController.indicatorAnimation.Display();
            contractsLockUIController.unlockButton.sendMessageTarget = this.gameObject;
            contractsLockUIController.unlockButton.SendMessageOnClickMethodName = "Unlock";
        }

        // Only the shown count is capped; 20 available for 15 needed reads 15/15.
        if (amountAvailable > amountNeeded)
        {
            amountAvailable = amountNeeded;
        }

        contractsLockUIController.progressText.SetTextWithMaxLines(string.Empty, 1);
        contractsLockUIController.progressText.SetTextWithMaxLines(amountAvailable + "/" + amountNeeded, 1);
    }

    /// <summary>
    /// Runs from the unlock button click and works on currentInfoCard. It reveals the thief's
    /// sprite, starts the seal animation, marks the contract unlocked with an end 24 hours from
    /// now, and saves. It then passes the requirement's two numbers to
    /// RemoveAmountOfStolenGoodsFromHeist. Last, UpdateInfoUI redraws the card, now taking the
    /// unlocked branch and starting the countdown.
    /// </summary>
    void Unlock()
    {
        currentInfoCard.image.SetSprite("thief" + currentInfoCard.thiefID);

        StartCoroutine(CoUnlockAnimation());

        ContractsManager.Instance.currentContracts.contracts[currentInfoCard.ID].isUnlocked = true;

        // Stored as local-time strings in the sortable form, which Convert.ToDateTime reads back
        // whatever the device's culture settings are.
        ContractsManager.Instance.currentContracts.contracts[currentInfoCard.ID].endDate = System.DateTime.Now.AddHours(24).ToString("s");
        ContractsManager.Instance.currentContracts.contracts[currentInfoCard.ID].unlockDate = System.DateTime.Now.ToString("s");

        ContractsManager.Instance.Save();

        string[] unlockRequirement = ContractsManager.Instance.currentContracts.contracts[currentInfoCard.ID].unlockRequirement.Split(',');

        StolenGoodsManager.Instance.RemoveAmountOfStolenGoodsFromHeist(int.Parse(unlockRequirement[0]), int.Parse(unlockRequirement[1]));

        UpdateInfoUI(currentInfoCard, currentInfoCard.ID);
    }

    /// <summary>
    /// Plays a sound, spawns the sigil part at the unlock button and shakes the anchor. It also
    /// lays a locked-thief overlay one sorting order above the card image, fades it out over 2
    /// seconds, and destroys it once the fade ends.
    /// </summary>
    public IEnumerator CoUnlockAnimation()
    {
        AudioController.Play("hideoutWaxSigil");

        GameObject sigilPart = GameObject.Instantiate(SigilPartPrefab);
        sigilPart.transform.position = contractsLockUIController.unlockButton.transform.position;

        StartCoroutine(UIUtility.CoShake(5, 2, ShakeAnchor));

        GameObject tO = GameObject.Instantiate(thiefOverlay);
        tO.transform.position = currentInfoCard.image.transform.position;
        tk2dSprite overlaySprite = tO.GetComponent<tk2dSprite>();
        overlaySprite.SetSprite("thiefLocked");
        overlaySprite.SortingOrder = currentInfoCard.image.SortingOrder + 1;
        HOTween.To(overlaySprite, 2f, "color", new Color(1, 1, 1, 0), false, EaseType.EaseOutSine, 0);

        yield return new WaitForSeconds(2f);

        Destroy(tO);
    }

    /// <summary>
    /// Refreshes the time-left text every half second while canUpdateTimer holds, rereading endDate
    /// on each pass and treating the window as the 24 hours before it. Once the end passes, it
    /// replaces the card and regenerates contracts, and the loop exits after its next wait.
    /// </summary>
    public IEnumerator CoUpdateContractTimer()
    {
        bool hourGlassupdated = false;
        while (canUpdateTimer)
        {
            System.DateTime endTime = System.Convert.ToDateTime(ContractsManager.Instance.currentContracts.contracts[currentInfoCard.ID].endDate);
            System.DateTime startTime = endTime.AddHours(-24);

            System.TimeSpan timeLeft = endTime - System.DateTime.Now;

            // Minutes and seconds get a leading zero, hours do not, and leading zero units are
            // dropped: 1 h 5 min 7 s reads '1h 05m 07s', and 45 s reads '45s'.
            int sec = timeLeft.Seconds;
            int min = timeLeft.Minutes;
            int std = timeLeft.Hours;
            string minutes = min.ToString();
            string seconds = sec.ToString();
            string hours = std.ToString();

            if (sec < 10)
            {
                seconds = "0" + sec;
            }
            if (min < 10)
            {
                minutes = "0" + min;
            }

            if (std <= 0 && min <= 0)
            {
                contractsPlayUIController.timeLeftText.SetText(LanguageManager.GetText("contract.timeleft") + "\n" + seconds + "s");
            }
            else if (std <= 0)
            {
                contractsPlayUIController.timeLeftText.SetText(LanguageManager.GetText("contract.timeleft") + "\n" + minutes + "m " + seconds + "s");
            }
            else
            {
                contractsPlayUIController.timeLeftText.SetText(LanguageManager.GetText("contract.timeleft") + "\n" + hours + "h " + minutes + "m " + seconds + "s");
            }

            // The hourglass frame is set once per run from the elapsed share of the window; 6
            // hours into 24 gives frame 25, capped at 100.
            if (!hourGlassupdated)
            {
                int progress = Mathf.RoundToInt((float)((System.DateTime.Now - startTime).TotalSeconds / (endTime - startTime).TotalSeconds) * 100);
                if (progress > 100)
                {
                    progress = 100;
                }

                hourGlassController.hourglassClip.gotoAndStop((uint)progress);

                hourGlassupdated = true;
            }

            // On expiry, the contractUIButton buttons are toggled off while this slot's card goes
            // back to the pool, contracts are regenerated from device time and the selection is
            // rebuilt.
            if (endTime < System.DateTime.Now)
            {
                canUpdateTimer = false;

                UIUtility.ToggleButtons(false, "contractUIButton");

                PathologicalGames.PoolManager.Pools["Pool"].Despawn(contractsMenuController.contractsSelectionUIController.currentThiefCards[currentInfoCard.ID].transform, PathologicalGames.PoolManager.Pools["Pool"].transform);

                contractsMenuController.contractsSelectionUIController.currentThiefCards[currentInfoCard.ID] = null;
                ContractsManager.Instance.GenerateContracts(System.DateTime.Now);
                contractsMenuController.contractsSelectionUIController.Setup(false);

                UIUtility.ToggleButtons(true, "contractUIButton");
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// After 1.5 seconds, fades in the play and lock texts and both bar sprites together, whichever
    /// panel is active; CoFadeInDescUI handles the description on its own delay.
    /// </summary>
    IEnumerator CoFadeInUI()
    {
        StartCoroutine(CoFadeInDescUI());

        yield return new WaitForSeconds(1.5f);

        HOTween.To(contractsPlayUIController.timeLeftText, 0.3f, "color", new Color(contractsPlayUIController.timeLeftText.color.r, contractsPlayUIController.timeLeftText.color.g, contractsPlayUIController.timeLeftText.color.b, 1), false, EaseType.EaseOutSine, 0);

        HOTween.To(contractsLockUIController.lockDescText, 0.3f, "color", new Color(contractsLockUIController.lockDescText.color.r, contractsLockUIController.lockDescText.color.g, contractsLockUIController.lockDescText.color.b, 1), false, EaseType.EaseOutSine, 0);
        HOTween.To(contractsLockUIController.progressText, 0.3f, "color", new Color(contractsLockUIController.progressText.color.r, contractsLockUIController.progressText.color.g, contractsLockUIController.progressText.color.b, 1), false, EaseType.EaseOutSine, 0);

        HOTween.To(contractsLockUIController.progressBar, 0.3f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0);
        HOTween.To(contractsLockUIController.progressBarBg, 0.3f, "color", new Color(1, 1, 1, 1), false, EaseType.EaseOutSine, 0);
    }

    IEnumerator CoFadeInDescUI()
    {
        yield return new WaitForSeconds(2.5f);

        HOTween.To(thiefDescText, 0.3f, "color", new Color(thiefDescText.color.r, thiefDescText.color.g, thiefDescText.color.b, 1), false, EaseType.EaseOutSine, 0);
    }

    // IComparer needs to handle the type of the collection (in this case
    // strings).
    public class MixedNumbersAndStringsComparer : IComparer<string>
    {
        /// <summary>
        /// Compares numerically when both strings parse as numbers, otherwise as strings, so '10'
        /// follows '2', though a plain string sort would put it first.
        /// </summary>
        public int Compare(string x, string y)
        {
            double dx, dy;
            if (double.TryParse(x, out dx) && double.TryParse(y, out dy))
            {
                return dx.CompareTo(dy);
            }
            return string.Compare(x, y);
        }
    }
}
