/*
 * Drives the end-of-heist result screen. CoSetup fills in the header, the player row and a
 * highscore table, moves the run's chest card into a free inventory slot, saves stats and scores
 * through ObscuredPrefs, and animates the menu in while the game HUD slides away. In normal mode
 * the highscore table is a local JSON list; in daily and contract modes it comes from web requests
 * gated by CoCheckInternet through the shared hasInternet and internetCheckDone flags. canAdvanced
 * stays false until CoSetup finishes its animations, so Retry, Quit and GuildMaster do nothing
 * before then. CoToggle(false) reverses the HUD moves, restarts the game and destroys the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
 
 
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System.IO;

using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PathologicalGames;
using GameAnalyticsSDK;

using GAF;
using GAF.Core;

public class ResultMenuController : MonoBehaviour 
{
    public tk2dSprite bg;
    public tk2dTextMesh resultHeaderText;
    public tk2dTextMesh resultText;
    /// <summary>
    /// Slot backgrounds, all lifted to the same order as the quit button background in
    /// UpdateSortingOrder, which is two above bg.
    /// </summary>
    public tk2dSprite[] slotBgs;

    public tk2dUIItem quitButton;
    public tk2dSprite quitButtonBg;
    /// <summary>
    /// Its click method is not set in Awake; CoSetup picks Retry, or Quit in daily mode.
    /// </summary>
    public tk2dUIItem playButton;
    public tk2dTextMesh playText;
    public tk2dSlicedSprite playBg;
    public tk2dUIItem shareButton;
    public tk2dTextMesh shareText;
    public tk2dSlicedSprite shareBg;
    public tk2dUIItem guildMasterButton;
    public tk2dSprite guildMasterButtonSprite;

    public tk2dTextMesh errorText;

    /// <summary>
    /// Starts one below bg; CoSetup fades it to half alpha under the landing menu and then disables
    /// it.
    /// </summary>
    public tk2dSprite shadow;

    /// <summary>
    /// Its sorting order also sets the load screen's order in Quit and GuildMaster, which is ten
    /// above it.
    /// </summary>
    public tk2dSprite resultCoin;

    public GameObject playerResultUI;
    public tk2dSlicedSprite playerResultBg;
    public tk2dSprite equipmentIcon0;
    public tk2dSprite equipmentIcon1;
    public tk2dSprite equipmentIcon2;
    public tk2dSprite playerChestIcon;
    public tk2dTextMesh playerChestText;
    public tk2dSprite playerTreasureIcon;
    public tk2dTextMesh playerTreasureText;
    /// <summary>
    /// Shows the username only in daily and contract modes and is hidden in any other mode.
    /// </summary>
    public tk2dTextMesh playerText;
    /// <summary>
    /// Enabled by CoDisplayDailyScores only when the stored player ID appears in the fetched daily
    /// table.
    /// </summary>
    public tk2dTextMesh playerRankText;
   
    /// <summary>
    /// Roll graphic that slides under the menu; CoSetup sends it out and deactivates it, and
    /// CoToggle reactivates it for the exit animation.
    /// </summary>
    public GameObject rollUI;
    public tk2dSpriteAnimator rollAnim;

    /// <summary>
    /// Each instance must carry a Debris component, because SpawnDiamonds reads its sprite and
    /// shadow.
    /// </summary>
    public GameObject resultDiamondPrefab;
    public GameObject smokeFX;
    public GameObject resultParticle;
    public GameObject resultParticleTop;

    public GameObject highscoreFloaterPrefab;

    /// <summary>
    /// Row prefab for every highscore table, local or fetched; each row is parented to content and
    /// layered from bg.
    /// </summary>
    public GameObject resultItemPrefab;
    public Transform resultItemAnchor;
    public Transform content;       // root anchor of content area in the ScrollView
    /// <summary>
    /// Content length is recalculated only after rows are added, with a different row threshold for
    /// each mode.
    /// </summary>
    public tk2dUIScrollableArea scrollUI;

    /// <summary>
    /// Parents for the result-screen chest cards; index i matches chest inventory entry i and
    /// resultMenuInventoryChests[i].
    /// </summary>
    public Transform[] slots;

		/// <summary>
		/// Overwritten in Awake with the GameController's instance, so any inspector value is
		/// replaced.
		/// </summary>
		public InteractionController interactionController;

    /// <summary>
    /// Gate for Retry, Quit and GuildMaster. CoSetup clears it on entry and sets it only after the
    /// chest pickup and HUD animations, so a tap mid-animation cannot start a second scene change
    /// or restart.
    /// </summary>
    private bool canAdvanced = false;

    /// <summary>
    /// Normal-mode table, loaded from and written back to ObscuredPrefs as JSON in CoSetup.
    /// </summary>
    private HighscoreTable highscoreTable;

    /// <summary>
    /// Shared with CoCheckInternet: each upload coroutine resets both flags, starts the check and
    /// polls internetCheckDone every frame. hasInternet is only meaningful once internetCheckDone
    /// is true.
    /// </summary>
    bool internetCheckDone = false;
    bool hasInternet = false;

    /// <summary>
    /// Key and IV text for EncryptRJ256; with 256-bit key and block sizes, each must encode to
    /// exactly 32 ASCII bytes or the encryptor cannot be created.
    /// </summary>
    private const string sKy = "<encryption-key>";
    private const string sIV = "<encryption-iv>";

    /// <summary>
    /// Snapshot of the current result, built in CoSetup; CoShare reads the score, the chest and the
    /// comma-separated equipment list from it.
    /// </summary>
    public Score twitterData;

    public GameObject GPLoginRequestMenuPrefab;

    /// <summary>
    /// Chest cards shown in the four result slots, either spawned from ChestPool or moved over from
    /// the game inventory. CoToggle despawns every non-null entry and clears it. CoSetup writes
    /// chest inventory index i here, so that inventory must hold at most four entries.
    /// </summary>
    private Card[] resultMenuInventoryChests = new Card[4];

		#region Functions

		/// <summary>
		/// Starts the exit sequence without the canAdvanced check that Retry applies.
		/// </summary>
		private void Play()
		{
				StartCoroutine(CoToggle(false));
		}

		private void Retry()
		{
				// new run can onyl begin when we're shown and our animation toggle is finished - prevents over triggering
				if (canAdvanced) {
						// CoToggle(false) plays the exit animation, restarts the game mechanics
						// and destroys this menu.
						StartCoroutine(CoToggle(false));
				}
		}

		public void Quit()
		{
				// new run can onyl begin when we're shown and our animation toggle is finished - prevents over triggering
				if (canAdvanced) {
						// end run properly and set correct scene to load after loadscreen
						ObscuredPrefs.SetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, false);
						// The game-state key above combines the current gameMode and heist ID, so
						// it clears only this mode's and this heist's saved run.
						ObscuredPrefs.SetBool("gameActive", false);
						ObscuredPrefs.Save();

						// MAIN SCENE (this is the first game after install)
						if (!ObscuredPrefs.GetBool("firstGameDone")) {
								// Because the flag is set here, only this first quit lands in
								// MainScene; every later quit takes the mode-based branch below.
								ObscuredPrefs.SetBool("firstGameDone", true);
								ObscuredPrefs.Save();

								ObscuredPrefs.SetString("sceneToLoad", "MainScene");
						} else {

								// MAP SCENE
								ObscuredPrefs.SetString("sceneToLoad", "MapScene");

								// normal game mode
								if (ObscuredPrefs.GetString("gameMode") == "daily") {
										// These checks overwrite the MapScene default: daily
										// returns to MainScene, contract goes to HideoutScene, and
										// any other mode keeps MapScene.
										ObscuredPrefs.SetString("sceneToLoad", "MainScene");
								}
								// contract game mode
								if (ObscuredPrefs.GetString("gameMode") == "contract") {
										ObscuredPrefs.SetString("sceneToLoad", "HideoutScene");
								}
						}

						// begin load scene
						LoadManager.Instance.LoadScene("LoadScene", resultCoin.SortingOrder + 10);
				}
		}

		public void GuildMaster()
		{
				// new run can onyl begin when we're shown and our animation toggle is finished - prevents over triggering
				if (canAdvanced) {

						ObscuredPrefs.SetInt("lastGuildMasterMenu", 2); // result menu

						// end run properly and set correct scene to load after loadscreen
						ObscuredPrefs.SetBool("hasGameState" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, false);
						ObscuredPrefs.SetBool("gameActive", false);
						ObscuredPrefs.Save();

						// MAIN SCENE (this is the first game after install)
						if (!ObscuredPrefs.GetBool("firstGameDone")) {
								// Both branches load GuildMasterScene. The first-game branch
								// differs only in also setting firstGameDone, so a later Quit no
								// longer routes to MainScene.
								ObscuredPrefs.SetBool("firstGameDone", true);
								ObscuredPrefs.Save();

								ObscuredPrefs.SetString("sceneToLoad", "GuildMasterScene");
						} else {
								// MAP SCENE
								ObscuredPrefs.SetString("sceneToLoad", "GuildMasterScene");
						}

						// begin load scene
						LoadManager.Instance.LoadScene("LoadScene", resultCoin.SortingOrder + 10);
				}
		}

		private void Share()
		{
				// Runs as a coroutine because sharing waits on a web request before opening the
				// share dialog.
				StartCoroutine(CoShare());
		}
				
		/// <summary>
		/// Builds a per-mode query string from twitterData, waits for the request, then opens the
		/// share intent with the returned image when one arrives and with text only otherwise. Game
		/// modes other than normal, daily and contract leave both the address and the message
		/// empty.
		/// </summary>
		private IEnumerator CoShare()
		{
				// contract and heist name only get used for heists/contracts
				string heist = string.Empty;
				// heistUrl holds the escaped form for the query string and heist holds the
				// readable form for the message.
				string heistUrl = string.Empty;

				// get correct url for call from gamemode
				string message = string.Empty;

				string url = string.Empty;
				if (ObscuredPrefs.GetString("gameMode") == "normal") {
						url = "http://www.studio.example/CardThief/twitter/index.php?";

						// Heist IDs outside 0 to 3 leave both names empty.
						switch (HeistDataManager.Instance.currentHeistID) {
						case 0: heistUrl = "Black%20Manor"; heist = "Black Manor";
								break;
						case 1: heistUrl = "Castle%20Wolfskull"; heist = "Castle Wolfskull";
								break;
						case 2: heistUrl = "Castle%20Owlclaw"; heist = "Castle Owlclaw";
								break;
						case 3: heistUrl = "Castle%20Bloodeye"; heist = "Castle Redeye";
								break;
						default: 
								break;
						}

						message = "I stole " + twitterData.score + " treasures and a value " + twitterData.chest + " chest from " + heist + " in @heistcards - www.card-thief.example";

						url += "heist=" + heistUrl;
						url += "&treasures=" + twitterData.score;
						url += "&chest=" + twitterData.chest;
						// Each comma-separated equipment entry becomes its own numbered parameter;
						// for example, "3,empty,12" gives card0=3, card1=empty and card2=12.
						string[] cards = twitterData.equipmentCardsUsed.Split(',');
						for (int i = 0; i < cards.Length; i++) { 
								url += "&card" + i + "=" + cards[i];
						}

				} else if (ObscuredPrefs.GetString("gameMode") == "daily") {
						url = "http://www.studio.example/CardThief/twitterDaily/index.php?";

						message = "I completed todays daily heist and stole " + twitterData.score + " treasures and a value " + twitterData.chest + " chest in @heistcards";

						url += "treasures=" + twitterData.score;
						url += "&chest=" + twitterData.chest;

						// fixedDailyTime is parsed with Convert.ToDateTime, so the stored string
						// must be in a format the current culture accepts. %2F is an escaped
						// slash, giving day/month/year without zero padding.
						System.DateTime d = new DateTime();
						d = System.Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));
						url += "&date=" + d.Day + "%2F" + d.Month + "%2F" + d.Year;

				} else if (ObscuredPrefs.GetString("gameMode") == "contract") {
						url = "http://www.studio.example/CardThief/twitterContract/index.php?";

						message = "I completed a contract and stole " + twitterData.score + " treasures and a value " + twitterData.chest + " chest in @heistcards";

						// currentContractID indexes the contracts list directly, so it must be in
						// range.
						Contract currentContract = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")];
						int thiefID = currentContract.thiefID;

						url += "treasures=" + twitterData.score;
						url += "&chest=" + twitterData.chest;
						url += "&thiefID=" + thiefID;
						// The thief's localized card-type name is URL-escaped because it can
						// contain spaces and other reserved characters.
						url += "&thiefName=" + WWW.EscapeURL(LanguageManager.GetText("cardType." + ThiefDataManager.Instance.thieves.thief[thiefID].name));
				}

				print(url);

				WWW www = new WWW(url);
				// Yielding the request suspends the coroutine until the request completes or
				// fails.
				yield return www;

				// share and resunt to native dialog
				AndroidSocialGate.OnShareIntentCallback += OnShareIntentCallback;
				if (string.IsNullOrEmpty(www.error)) {
						// An 8 by 8 texture is treated as no usable image, so the share falls back
						// to text only, just as it does on a request error.
						if (www.texture.height == 8 && www.texture.width == 8) {
								AndroidSocialGate.StartShareIntent("Card Thief", message, "twi");
						} else {
								AndroidSocialGate.StartShareIntent("Card Thief", message, www.texture, "twi");
						}
				} else {
						AndroidSocialGate.StartShareIntent("Card Thief", message, "twi");
				}
		}
		
		/// <summary>
		/// Only detaches itself; the result flag and the message are not used.
		/// </summary>
		private void OnShareIntentCallback(bool isSuccsess, string msg) {
				AndroidSocialGate.OnShareIntentCallback -= OnShareIntentCallback;
		}

		/// <summary>
		/// Counts every call in rateCounter. Once the count reaches 30 without hasRated set, it
		/// shows the native rate dialog with localized texts, and onRatePopUpCloseAndroid handles
		/// the answer.
		/// </summary>
		private void CheckAppRated()
		{
				// SHOW APP RATING POP UP
				ObscuredPrefs.SetInt("rateCounter", ObscuredPrefs.GetInt("rateCounter") + 1);
				ObscuredPrefs.Save();
				if (!ObscuredPrefs.GetBool("hasRated") && ObscuredPrefs.GetInt("rateCounter") >= 30) {
						string appUrl = "market://details?id=com.example.cardthief";
						AndroidRateUsPopUp ratePopUp = AndroidRateUsPopUp.Create(LanguageManager.GetText("game.rate.title"), LanguageManager.GetText("game.rate.message"), appUrl, LanguageManager.GetText("game.rate.rate"), LanguageManager.GetText("game.rate.remind"), LanguageManager.GetText("game.rate.decline"));
						ratePopUp.ActionComplete += onRatePopUpCloseAndroid;
				}
		}

		/// <summary>
		/// Rated and declined both set hasRated, which ends the prompts for good. Remind resets the
		/// counter, so the prompt returns after another 30 counted calls. Each choice also sends
		/// its own GameAnalytics design event.
		/// </summary>
		private void onRatePopUpCloseAndroid ( AndroidDialogResult result )
		{
				switch(result) {
						// rate
						case AndroidDialogResult.RATED:
								GameAnalytics.NewDesignEvent("rate:rate");

								ObscuredPrefs.SetBool("hasRated", true);
								ObscuredPrefs.Save();
								break;
						// remind
						case AndroidDialogResult.REMIND:
								GameAnalytics.NewDesignEvent("rate:remind");
								
								ObscuredPrefs.SetInt("rateCounter", 0);
								ObscuredPrefs.Save();
								break;
						// decline - dont show again
						case AndroidDialogResult.DECLINED:
								GameAnalytics.NewDesignEvent("rate:decline");

								ObscuredPrefs.SetBool("hasRated", true);
								ObscuredPrefs.Save();
								break;
				}
		}

		/// <summary>
		/// Wires tk2d buttons to methods on this object by name, so Quit, Share and GuildMaster
		/// must keep these exact names. The play button only gets its target here; CoSetup sets its
		/// method name.
		/// </summary>
		private void Awake()
		{
				this.name = "ResultMenu";
				playButton.sendMessageTarget = gameObject;
				quitButton.sendMessageTarget = gameObject;

				quitButton.SendMessageOnClickMethodName = "Quit";

				shareButton.sendMessageTarget = gameObject;
				shareButton.SendMessageOnClickMethodName = "Share";

				guildMasterButton.sendMessageTarget = gameObject;
				guildMasterButton.SendMessageOnClickMethodName = "GuildMaster";

				interactionController = GameController.Instance.interactionController;
		}

		/// <summary>
		/// Stacks the menu above everything already drawn. GetNextHighestSortLayer supplies a base
		/// and each element gets a fixed offset; for example, base 40 gives shadow 40, bg 41, texts
		/// and the play and share backs 42, the quit back, button texts and slot backs 43, and coin
		/// 44. Other methods layer from bg.SortingOrder, so this must run first, as CoSetup does.
		/// </summary>
		private void UpdateSortingOrder()
		{
				int order = GameController.Instance.layerManager.GetNextHighestSortLayer();

				bg.SortingOrder = order + 1;
				shadow.SortingOrder = order;
				resultCoin.SortingOrder = order + 4;
				quitButtonBg.SortingOrder = order + 3;
				resultHeaderText.SortingOrder = order + 2;
				resultText.SortingOrder = order + 2;
				foreach (tk2dSprite sprite in slotBgs) {
						sprite.SortingOrder = order + 3;
				}
				playBg.SortingOrder = order + 2;
				playText.SortingOrder = order + 3;
				shareBg.SortingOrder = order + 2;
				shareText.SortingOrder = order + 3;
				errorText.SortingOrder = order + 3;
				guildMasterButtonSprite.SortingOrder = order + 3;
		}

		/// <summary>
		/// Spawn some result diamonds. Spawn rather away from the final position for some shiny animation
		/// </summary>
		/// <param name="amount">Amount.</param>
		/// <param name="position">Position.</param>
		public void SpawnDiamonds(int amount, Vector3 position)
		{
				// An amount of zero or less spawns nothing. Each diamond is parented to this menu
				// at a random point within 500 units sideways and 50 units vertically of position,
				// drawn ten above bg with its shadow one lower.
				for (int i = 0; i < amount; i++) {
						GameObject obj = Instantiate(resultDiamondPrefab);
						Debris deb = obj.GetComponent<Debris>();

						deb.transform.parent = gameObject.transform;
						deb.transform.position = new Vector3(UnityEngine.Random.Range(position.x - 500, position.x + 500), UnityEngine.Random.Range(position.y - 50, position.y + 50), 0);
						int order = bg.SortingOrder + 10;
						deb.sprite.SortingOrder = order;
						deb.shadow.SortingOrder = order - 1;
				}
		}

		/// <summary>
		/// Integer Random.Range excludes its upper bound, so the three bursts give 2 or 3, then 1
		/// or 2, then 2 or 3 diamonds, five to eight in all, spaced 0.3, 0.2 and 0.2 seconds apart.
		/// </summary>
		public IEnumerator CoSpawnDiamondsFromRoll()
		{
				yield return new WaitForSeconds(0.3f);
				SpawnDiamonds(UnityEngine.Random.Range(2, 4), rollUI.transform.position);
				yield return new WaitForSeconds(0.2f);
				SpawnDiamonds(UnityEngine.Random.Range(1, 3), rollUI.transform.position);
				yield return new WaitForSeconds(0.2f);
				SpawnDiamonds(UnityEngine.Random.Range(2, 4), rollUI.transform.position);
		}

		public IEnumerator CoDisplayCoin()
		{
				// Raised by 100 and scaled to 1.1 first, so the fade-in tween below, which
				// subtracts 100 from the then-current position, lands the coin back at its
				// original height.
				resultCoin.transform.localPosition = new Vector3(resultCoin.transform.localPosition.x, resultCoin.transform.localPosition.y + 100, resultCoin.transform.localPosition.z);
				resultCoin.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
				
				HOTween.To(resultCoin, 0.3f, "color", new Color(resultCoin.color.r, resultCoin.color.g, resultCoin.color.b, 1), false, EaseType.EaseInSine, 0);
				HOTween.To(resultCoin.transform, 0.3f, "localPosition", new Vector3(resultCoin.transform.localPosition.x, resultCoin.transform.localPosition.y - 100, resultCoin.transform.localPosition.z), false, EaseType.EaseInSine, 0);
				yield return new WaitForSeconds(0.3f);

				// coin animation sound
				if (AudioController.GetCategoryVolume("Sound") != 0) {
						// Skipped when the Sound category volume is zero; the first hit is pitched
						// at 0.8 and the second at 1.
						AudioController.Play("coinResult").pitch = 0.8f;
				}

				// Squashes to 0.95, then rises 20 while scaling back to 1 and drops 20 again: a
				// small bounce that ends where it started.
				HOTween.To(resultCoin.transform, 0.1f, "localScale", new Vector3(0.95f, 0.95f, 0.95f), false, EaseType.EaseOutSine, 0);
				yield return new WaitForSeconds(0.1f);
				HOTween.To(resultCoin.transform, 0.2f, "localPosition", new Vector3(resultCoin.transform.localPosition.x, resultCoin.transform.localPosition.y + 20, resultCoin.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
				HOTween.To(resultCoin.transform, 0.2f, "localScale", Vector3.one, false, EaseType.EaseOutSine, 0);
				yield return new WaitForSeconds(0.2f);
				HOTween.To(resultCoin.transform, 0.1f, "localPosition", new Vector3(resultCoin.transform.localPosition.x, resultCoin.transform.localPosition.y - 20, resultCoin.transform.localPosition.z), false, EaseType.EaseInSine, 0);
				yield return new WaitForSeconds(0.1f);

				// coin animation sound
				if (AudioController.GetCategoryVolume("Sound") != 0) {
						AudioController.Play("coinResult").pitch = 1f;
				}

				HOTween.To(resultCoin.transform, 0.1f, "localScale", new Vector3(0.95f, 0.95f, 0.95f), false, EaseType.EaseOutSine, 0);
				yield return new WaitForSeconds(0.1f);
				HOTween.To(resultCoin.transform, 0.1f, "localScale", Vector3.one, false, EaseType.EaseInSine, 0);
		}

		/// <summary>
		/// Spawns result particles at the result ui position
		/// </summary>
		public IEnumerator CoResultParticle(bool isRemove = false)
		{
				// With isRemove false, two particle objects spawn: one under this menu just below
				// bg and one on the game anchor just above the roll sprite. With isRemove true, as
				// CoToggle uses on exit, only the top one spawns, capped at 15 particles.
				// Everything spawned is destroyed after 2.5 seconds.
				GameObject sObj = null;
				if (!isRemove) {
						sObj = Instantiate(resultParticle);
						sObj.transform.parent = gameObject.transform;
						SortingLayerExposed script = sObj.GetComponent<SortingLayerExposed>();
						// Placed 100 below the roll at z -1.
						script.transform.position = new Vector3(rollUI.transform.position.x, rollUI.transform.position.y - 100, -1);
						script.UpdateOrder(bg.SortingOrder - 1);
				}

				GameObject topObj = Instantiate(resultParticleTop);
				topObj.transform.parent = GameController.Instance.GameAnchor;
				SortingLayerExposed topScript = topObj.GetComponent<SortingLayerExposed>();
				topScript.transform.position = new Vector3(rollUI.transform.position.x, rollUI.transform.position.y, -1);
				topScript.UpdateOrder(rollAnim.GetComponent<tk2dSprite>().SortingOrder + 1);

				// result removal, only top particles should get displayed
				if (isRemove) {
						// ParticleSystem.main is a struct view, but its setters write through to
						// the particle system, so setting a property on the local copy is enough.
						var main = topScript.GetComponent<ParticleSystem>().main;
						main.maxParticles = 15;
				}

				yield return new WaitForSeconds(2.5f);
				if (!isRemove) {
						Destroy(sObj);
				}
				Destroy(topObj);
		}

		/// <summary>
		/// Spawns the smoke FX to client view
		/// </summary>
		/// <param name="position">Position.</param>
		public IEnumerator CoSpawnSmokeFX(Vector3 position, int layer, bool anchor = true)
		{
				// The smoke goes under this menu, or under the game anchor when anchor is false.
				// It gets a random uniform scale between 0.85 and 1, every child renderer gets the
				// given order, and it is destroyed after 2.5 seconds.
				GameObject sObj = Instantiate(smokeFX);

				// sorting order issues, put on gui anchor
				if (anchor) {
						sObj.transform.parent = gameObject.transform;
				} else {
						sObj.transform.parent = GameController.Instance.GameAnchor.transform;
				}
				float scale = UnityEngine.Random.Range(0.85f, 1.0f);
				sObj.transform.localScale = new Vector3(scale, scale, scale);

				GAFMovieClip smokeFx = sObj.GetComponent<GAFMovieClip>();
				smokeFx.transform.position = new Vector3(position.x, position.y, -1);
				Renderer[] rends = sObj.GetComponentsInChildren<Renderer>();
				foreach (Renderer rend in rends) {
						rend.sortingOrder = layer;
				}
				yield return new WaitForSeconds(2.5f);
				Destroy(sObj);
		}

		/// <summary>
		/// display true only blocks taps and returns. display false is the exit: the roll slides
		/// back in, the screen shakes, the menu swooshes up to y 800, and every HUD change CoSetup
		/// made is undone before the game restarts and this object is destroyed. The offsets mirror
		/// CoSetup: the decos move back by 148 and 157, the pause button by 200, and the inventory
		/// up by 500, which cancels CoSetup's +200 and -700.
		/// </summary>
		public IEnumerator CoToggle(bool display)
		{
				if (display) {
						GameController.Instance.canTap = false;
						yield break;
				} else {
						rollUI.SetActive(true);
						// The roll takes one second to arrive, and the following wait matches it.
						HOTween.To(rollUI.transform, 1, "localPosition", new Vector3(0f, -436f, 0f), false, EaseType.EaseInSine, 0);
						rollAnim.Play("rollIn");
						AudioController.Play("menuAppear");
						yield return new WaitForSeconds(1);

						StartCoroutine(UIUtility.CoShake(10, 0.2f, GameController.Instance.GameAnchor.gameObject));
						// Passing true spawns only the capped top particles for the exit.
						StartCoroutine(CoResultParticle(true));

						AudioController.Play("swoosh");
						HOTween.To(gameObject.transform, 0.6f, "localPosition", new Vector3(gameObject.transform.localPosition.x, 800, gameObject.transform.localPosition.z), false, EaseType.EaseOutBack, 0);
						yield return new WaitForSeconds(0.4f);

						// animate table decoy
						Transform dR = GameController.Instance.uiController.tableDecoR;
						Transform dL = GameController.Instance.uiController.tableDecoL;
						HOTween.To(dR, 0.3f, "localPosition", new Vector3(dR.localPosition.x - 148, dR.localPosition.y, dR.localPosition.z), false, EaseType.EaseOutSine, 0);
						HOTween.To(dL, 0.3f, "localPosition", new Vector3(dL.localPosition.x + 157, dL.localPosition.y, dL.localPosition.z), false, EaseType.EaseOutSine, 0);

						//remove slot chests
						for (int i = 0; i < resultMenuInventoryChests.Length; i++) {
								if (resultMenuInventoryChests[i] != null) {
										PathologicalGames.PoolManager.Pools["ChestPool"].Despawn(resultMenuInventoryChests[i].transform, PathologicalGames.PoolManager.Pools["ChestPool"].transform);
										resultMenuInventoryChests[i] = null;
								}
						}

						// hide inventory
						Transform inventoryPos = GameController.Instance.inventoryController.armAnchor;
						Transform inventory = GameController.Instance.inventoryController.inventory;
						HOTween.To(inventoryPos.transform, 0.6f, "localPosition", new Vector3(inventoryPos.transform.localPosition.x, (inventoryPos.transform.localPosition.y + 500), inventoryPos.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
						HOTween.To(inventory.transform, 0.6f, "localPosition", new Vector3(inventory.transform.localPosition.x, (inventory.transform.localPosition.y + 500), inventory.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
						// The hand and arm return to orders 6 and 7, below the raised orders
						// CoSetup gave them.
						GameController.Instance.inventoryController.inventoryHand.GetComponent<tk2dSprite>().SortingOrder = 6;
						GameController.Instance.inventoryController.inventoryArm.GetComponent<tk2dSprite>().SortingOrder = 7;

						// hide pause button
						Transform pButton = GameController.Instance.uiController.pauseButton.transform;
						HOTween.To(pButton, 1, "localPosition", new Vector3(pButton.localPosition.x, pButton.localPosition.y - 200f, pButton.localPosition.z), false, EaseType.EaseOutBack, 0);

						// show deck info
						tk2dSprite iC = GameController.Instance.uiController.deckIcon;
						tk2dTextMesh iT = GameController.Instance.uiController.deckText;
						HOTween.To(iC, 0.6f, "color", new Color(iC.color.r, iC.color.g, iC.color.b, 1f), false, EaseType.EaseInSine, 0);
						HOTween.To(iT, 0.6f, "color", new Color(iT.color.r, iT.color.g, iT.color.b, 1f), false, EaseType.EaseInSine, 0);

						// show multiplier info
						tk2dSprite mC = GameController.Instance.uiController.multiplierIcon;
						tk2dTextMesh mT = GameController.Instance.uiController.multiplierText;
						HOTween.To(mC, 0.6f, "color", new Color(mC.color.r, mC.color.g, mC.color.b, 1f), false, EaseType.EaseInSine, 0);
						HOTween.To(mT, 0.6f, "color", new Color(mT.color.r, mT.color.g, mT.color.b, 1f), false, EaseType.EaseInSine, 0);

						// restart game mechanics
						GameController.Instance.Restart(true);

						// end and destroy this separate scene-ish menu
						Destroy(gameObject);
				}
		}

		#endregion

		/// <summary>
		/// Encrypts text as ASCII with Rijndael using a 256-bit key and block, CBC mode and zero
		/// padding, and returns the result as Base64. Zero padding fills the last 32-byte block
		/// with zero bytes; for example, 40 bytes of text become 64 bytes of ciphertext, or 88
		/// Base64 characters. Non-ASCII characters become '?' before encryption.
		/// </summary>
		private string EncryptRJ256(string prm_key, string prm_iv, string prm_text_to_encrypt)
		{
				string sEncrypted = prm_text_to_encrypt;
				RijndaelManaged myRijndael = new RijndaelManaged();
				myRijndael.Padding = PaddingMode.Zeros;
				myRijndael.Mode = CipherMode.CBC;
				myRijndael.KeySize = 256;
				myRijndael.BlockSize = 256;
				
				byte[] key = Encoding.ASCII.GetBytes(prm_key);
				byte[] IV = Encoding.ASCII.GetBytes(prm_iv);
				
				ICryptoTransform encryptor = myRijndael.CreateEncryptor(key, IV);

				MemoryStream msEncrypt = new MemoryStream();
				CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
				byte[] toEncrypt = Encoding.ASCII.GetBytes(sEncrypted);
				csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
				// FlushFinalBlock writes the padded last block; without it, the final partial
				// block would be missing from the output.
				csEncrypt.FlushFinalBlock();

				byte[] encrypted = msEncrypt.ToArray();

				return(Convert.ToBase64String(encrypted));
		}
		
		/// <summary>
		/// Packs the result into one number for the leaderboard: a leading 1, then score and chest
		/// as three digits each, then each equipment card as four digits, with 9999 for empty. For
		/// example, score 42, chest 7 and cards "3,empty,15" give 1 042 007 0003 9999 0015, parsed
		/// as 1042007000399990015. The leading 1 keeps the score's leading zeros when the string
		/// becomes a long.
		/// </summary>
		private void ReportHighscore(Score score)
		{
				string gameCenter = "1";

				// score is always < 999, dont change here!
				if (score.score >= 100) {
						gameCenter += score.score.ToString();
				} else if (score.score >= 10) {
						gameCenter += "0" + score.score.ToString();
				} else {
						gameCenter += "00" + score.score.ToString();
				}
				// chest is always < 999, dont change here!
				if (score.chest >= 100) {
						gameCenter += score.chest.ToString();
				} else if (score.chest >= 10) {
						gameCenter += "0" + score.chest.ToString();
				} else {
						gameCenter += "00" + score.chest.ToString();
				}
				// equipment cards are always < 999
				string[] cards = score.equipmentCardsUsed.Split(',');
				for (int i = 0; i < cards.Length; i++) {
						// if empty, just add 9999 trailing string. This prevents collision in ranking.
						if (cards[i] == "empty") {
								gameCenter += "9999";
						} else if (int.Parse(cards[i]) >= 100) {
								// Non-empty entries must parse as integers below 1000 to stay four
								// digits wide.
								gameCenter += "0" + cards[i];
						} else if (int.Parse(cards[i]) >= 10) {
								gameCenter += "00" + cards[i];
						} else {
								gameCenter += "000" + cards[i];
						}
				}

				// auto login on score submit
				bool isLoggedIn = false;
				// A score is submitted when the player is already connected, or when auto-login is
				// allowed and the player authenticated before. A first-time player instead gets
				// the login request panel, handed the packed score string, and nothing is
				// submitted here.
				if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
						isLoggedIn = true;
				}

				// we arent directly seearching for player but at settings menu, dont spawn login panel
				else if (!ObscuredPrefs.GetBool("androidDisableAutoLogin")) {

						// player already accessed score board - no message needed, start login process
						if (ObscuredPrefs.GetBool("authBefore")) {
								isLoggedIn = true;
						
						// player never accessed score board - show dialog for google play account and store it for further logins
						} else {
								LoginRequestMenuController request = Instantiate(GPLoginRequestMenuPrefab).GetComponent<LoginRequestMenuController>();
								request.transform.parent = GameController.Instance.GameAnchor;
								request.transform.localPosition = new Vector3(0, 1500, -4);
								request.Display(gameCenter);
								isLoggedIn = false;
						}
				} else {
						isLoggedIn = false;
				}

				// report score to leaderboard
				if (isLoggedIn) {
						// The heist ID is cast straight to the leaderboard enum, so heist IDs and
						// ScoreType values must line up.
						HighscoreAchievementManager.Instance.SubmitScore(long.Parse(gameCenter), (HighscoreAchievementManager.ScoreType)HeistDataManager.Instance.currentHeistID);
				}
		}

		/// <summary>
		/// Runs the whole result sequence once per finished run, and its order matters. Sorting
		/// orders come first because everything else is layered from bg.SortingOrder; then texts,
		/// tables and chest cards; then the timed animations, chest pickup and saving; and finally
		/// canAdvanced, so buttons act only once the data is stored. equipmentIconString must hold
		/// at least three comma-separated entries for the icon loops.
		/// </summary>
		public IEnumerator CoSetup(bool hasWon, bool isCaught, bool hasCollectedChest, int chestScore, int treasureScore, string equipmentIconString, bool newHighscore)
		{
				GameController.Instance.canTap = false;
				canAdvanced = false;
				UpdateSortingOrder();

				// Stored before the first yield, so a Share tap during the animation already sees
				// this result.
				twitterData = new Score(treasureScore, chestScore, equipmentIconString);

				// unlock wins counter stat for achievement
				if (hasWon) {
						ObscuredPrefs.SetInt("totalWins", ObscuredPrefs.GetInt("totalWins") + 1);
						ObscuredPrefs.Save();
				}
				
				// house keeping achievement unlocks
				if (hasWon && hasCollectedChest) {
						// A run counts as complete for heist statistics only when it was won and
						// the chest was taken.
						StatisticsManager.Instance.UpdateHeistData(HeistDataManager.Instance.currentHeistID, true);
				} else {
						StatisticsManager.Instance.UpdateHeistData(HeistDataManager.Instance.currentHeistID, false);
				}

				// The header is the daily, contract or per-heist name; the body reads success on a
				// win, and caught or no chest on a loss.
				if (hasWon) {
						string header = string.Empty;
						string text = string.Empty;

						if (ObscuredPrefs.GetString("gameMode") == "daily") {
								header += LanguageManager.GetText("daily.heist");
						} else if (ObscuredPrefs.GetString("gameMode") == "contract") {
								header += LanguageManager.GetText("contract.heist");
						} else {
								header += LanguageManager.GetText("heist." + HeistDataManager.Instance.currentHeistID + ".name");
						}
						text += LanguageManager.GetText("result.succsessful");
						resultText.SetText(text);
						resultHeaderText.SetText(header);

				} else {
						string header = string.Empty;
						string text = string.Empty;

						if (ObscuredPrefs.GetString("gameMode") == "daily") {
								header += LanguageManager.GetText("daily.heist");
						} else if (ObscuredPrefs.GetString("gameMode") == "contract") {
								header += LanguageManager.GetText("contract.heist");
						} else {
								header += LanguageManager.GetText("heist." + HeistDataManager.Instance.currentHeistID + ".name");
						}
						if (isCaught) {
								text += LanguageManager.GetText("result.caught");
						} else {
								text += LanguageManager.GetText("result.nochest");
						}
						resultHeaderText.SetText(header);
						resultText.SetText(text);

						// On a loss, both texts move to fixed positions, share is hidden, and play
						// is centred horizontally while keeping its height.
						resultHeaderText.transform.localPosition = new Vector3(0, 26, 0);
						resultText.transform.localPosition = new Vector3(0, -50, 0);
						shareButton.gameObject.SetActive(false);
						playButton.transform.localPosition = new Vector3(0, playButton.transform.localPosition.y, playButton.transform.localPosition.z);
				}
				

				// player result
				if (hasWon) {
						int order = bg.SortingOrder;
						playerResultBg.SortingOrder = order + 1;
						equipmentIcon0.SortingOrder = order + 2;
						equipmentIcon1.SortingOrder = order + 2;
						equipmentIcon2.SortingOrder = order + 2;
						playerChestIcon.SortingOrder = order + 2;
						playerChestText.SortingOrder = order + 2;
						playerTreasureIcon.SortingOrder = order + 2;
						playerTreasureText.SortingOrder = order + 2;
						playerText.SortingOrder = order + 2;
						playerRankText.SortingOrder = order + 2;

						// not show name for coop
						if (ObscuredPrefs.GetString("gameMode") == "daily" || ObscuredPrefs.GetString("gameMode") == "contract") {
								playerText.SetTextWithMaxLines(ObscuredPrefs.GetString("username"), 1);
						} else {
								playerText.gameObject.SetActive(false);
						}

						playerTreasureText.SetText("" + treasureScore);
						playerChestText.SetText("" + chestScore);

						// parse equipment cards and assign right sprites and get value for sorting
						List<string> equipList = equipmentIconString.Split(',').ToList();
						// The comparer puts numbers in numeric order ahead of words; for example,
						// "12,empty,3" becomes 3, 12, empty. Icon slots therefore fill from the
						// left, and empty entries, which keep their default sprite, end up last.
						equipList.Sort(new MixedNumbersAndStringsComparer());
						tk2dSprite[] equipSprites = new tk2dSprite[]{equipmentIcon0, equipmentIcon1, equipmentIcon2};
						for (int i = 0; i < 3; i++) {
								if (equipList[i] != "empty") {
										equipSprites[i].SetSprite("equipmentCardIcon" + equipList[i]);
								}
						}

						// hide when not normal game mode
						if (ObscuredPrefs.GetString("gameMode") != "normal") {
								for (int i = 0; i < 3; i++) {
										equipSprites[i].gameObject.SetActive(false);
								}
						}

				} else {
						playerResultUI.gameObject.SetActive(false);
				}

				if (ObscuredPrefs.GetString("gameMode") == "normal") {
						// Normal mode keeps a local top ten per heist under a key built from mode
						// and heist ID. A loss still shows the stored table, but only a win writes
						// it back.
						if (!string.IsNullOrEmpty(ObscuredPrefs.GetString("highscoreTable" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID))) {
								highscoreTable = JsonConvert.DeserializeObject<HighscoreTable>(ObscuredPrefs.GetString("highscoreTable" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID));
								if (hasWon) highscoreTable.highscores.scores.Add(new Score(treasureScore, chestScore, equipmentIconString));
								List<Score> scores = new List<Score>(highscoreTable.highscores.scores);
								List<Score> newscores = new List<Score>();

								// Selection sort by treasure score, highest first: each pass takes
								// the largest remaining score, or the earliest one on a tie. For
								// example, stored 12, 30 and 5 plus a new 20 give 30, 20, 12, 5.
								// When all remaining scores are 0, the first remaining entry is
								// taken, because maxValue starts at 0.
								for (int i = 0; i < highscoreTable.highscores.scores.Count; i++) {
										int maxValue = 0;
										int maxValuePos = 0;
										for (int j = 0; j < scores.Count; j++) {
												if (maxValue < scores[j].score) {
														maxValue = scores[j].score;
														maxValuePos = j;
												}
										}
										newscores.Add(scores[maxValuePos]);
										scores.RemoveAt(maxValuePos);
								}

								highscoreTable.highscores.scores = new List<Score>(newscores);
								// At most one entry is added per run, so removing index 10 once
								// keeps the list at ten.
								if (highscoreTable.highscores.scores.Count > 10) {
										highscoreTable.highscores.scores.RemoveAt(10);
								}
						} else {
								highscoreTable = new HighscoreTable();
								highscoreTable.highscores = new Highscores();
								highscoreTable.highscores.scores = new List<Score>();

								if (hasWon) {
										highscoreTable.highscores.scores.Add(new Score(treasureScore, chestScore, equipmentIconString));
								}
						}

						// only update this score when the player won
						if (hasWon) {
								string highscoreTableJson = JsonConvert.SerializeObject(highscoreTable);
								ObscuredPrefs.SetString("highscoreTable" + ObscuredPrefs.GetString("gameMode") + HeistDataManager.Instance.currentHeistID, highscoreTableJson);
								ObscuredPrefs.Save();
						}

						// create highscore list display
						int row_x = 640;
						int row_y = 0;
						// One row per score, each 160 units below the last from the top of the
						// scroll content. The rank comes from list position, and player names stay
						// blank in local tables.
						for (int i = 0; i < highscoreTable.highscores.scores.Count; i++) {

								ResultItemController item = Instantiate(resultItemPrefab).GetComponent<ResultItemController>();
								item.transform.parent = content;
								item.transform.localPosition = new Vector3(row_x, row_y, 12f);				 // for ui consistency set a z for table item
								item.transform.localScale = Vector3.one;
								item.MoveToLayer(bg.SortingOrder); // moves all elements to the correct layer
								item.rankText.SetText((i+1) + ".");
								item.playerText.SetText(string.Empty);

								item.scoreText.SetText(highscoreTable.highscores.scores[i].score.ToString());
								item.chestText.SetText(highscoreTable.highscores.scores[i].chest.ToString());

								// set correct sprites and sort by value
								List<string> equipList = highscoreTable.highscores.scores[i].equipmentCardsUsed.Split(',').ToList();
								equipList.Sort(new MixedNumbersAndStringsComparer());

								for (int j = 0; j < 3; j++) {
										if (equipList[j] != "empty") {
												item.equipmentIcons[j].SetSprite("equipmentCardIcon" + equipList[j]);
										}
								}

								row_y -= 160;
						}

						if (highscoreTable.highscores.scores.Count > 0) {
								scrollUI.CalculateContentLength(20f);
						}
				} else if (ObscuredPrefs.GetString("gameMode") == "daily") {
						// The load message stays until the daily or contract coroutine replaces
						// it. A win uploads first and then shows the table; a loss only shows it.
						errorText.SetText(LanguageManager.GetText("error.load"));
						if (hasWon) {
								StartCoroutine(CoUploadDailyScore(treasureScore, chestScore));
						} else {
								StartCoroutine(CoDisplayDailyScores());
						}
				} else if (ObscuredPrefs.GetString("gameMode") == "contract") {
						errorText.SetText(LanguageManager.GetText("error.load"));

						// only update this score when the player won
						if (hasWon) {
								StartCoroutine(CoUploadContractScore(treasureScore, chestScore));
						} else {
								StartCoroutine(CoDisplayContractScores());
						}
				}
				
				// update retry button accordingly
				string buttonText = LanguageManager.GetText("button.retry");
				// Retry by default; daily mode relabels the button as done and points it at Quit.
				playButton.SendMessageOnClickMethodName = "Retry";
				if (ObscuredPrefs.GetString("gameMode") == "daily") { 
						buttonText = LanguageManager.GetText("button.done");
						playButton.SendMessageOnClickMethodName = "Quit";
				}

				playText.SetText(buttonText);

				// create chest cards for result menu
				List<Inventory> chestInventory = new List<Inventory>(ChestDataManager.Instance.chests.chest[0].inventory);
				// Chests already owned are shown in their slots as pooled cards, with the stored
				// rank as value and a light sprite chosen by the stored type. Each is kept in
				// resultMenuInventoryChests so CoToggle can despawn it. hasChest is a string and
				// must parse as a bool.
				for (int i = 0; i < chestInventory.Count; i++) {
						if (bool.Parse(chestInventory[i].hasChest)) {
								Card card = PathologicalGames.PoolManager.Pools["ChestPool"].Spawn("cardChest").gameObject.GetComponent<Card>();
								card.gameObject.AddComponent<ChestBehavior>(); // add entity script
								card.transform.parent = slots[i];
								card.transform.localPosition = new Vector3(0, 0, 10);
								card.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
								card.Create("Chest"); // create sprites and values
								// Five above bg puts these chests over the slot backgrounds, which
								// sit two above bg.
								card.cardUI.MoveCardToLayer(bg.SortingOrder + 5);
								card.cardUI.cardValueText.SetText(chestInventory[i].rank);
								string type = chestInventory[i].type;
								card.cardUI.cardBase.SetSprite("cardChestLight" + type);

								resultMenuInventoryChests[i] = card;
						}
				}

				// animate table decoy
				Transform dR = GameController.Instance.uiController.tableDecoR;
				Transform dL = GameController.Instance.uiController.tableDecoL;
				// The decos move out by 148 and 157 here, and CoToggle moves them back by the same
				// amounts.
				HOTween.To(dR, 0.6f, "localPosition", new Vector3(dR.localPosition.x + 148, dR.localPosition.y, dR.localPosition.z), false, EaseType.EaseOutSine, 0);
				HOTween.To(dL, 0.6f, "localPosition", new Vector3(dL.localPosition.x - 157, dL.localPosition.y, dL.localPosition.z), false, EaseType.EaseOutSine, 0);

				// reset game number and coordination
				gameObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
				// Start pose for the drop-in: scaled to 1.1, tilted by a random angle within 0.85
				// degrees, and placed 850 above centre. The tweens below bring the scale to 1 and
				// the position to yPos.
				gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, UnityEngine.Random.Range(-0.85f, 0.85f)));
				gameObject.transform.localPosition = new Vector3(0f, 850f, 0f);
				
				// The roll sprite sits 35 above bg, under the inventory hand and arm at 49 and 50
				// and the inventory chest cards at 51, so the carried chest draws over both the
				// menu and the roll.
				rollAnim.GetComponent<tk2dSprite>().SortingOrder = bg.SortingOrder + 35;

				// hide inventory
				Transform inventoryPos = GameController.Instance.inventoryController.armAnchor;
				Transform inventory = GameController.Instance.inventoryController.inventory;
				GameController.Instance.inventoryController.inventoryHand.GetComponent<tk2dSprite>().SortingOrder = bg.SortingOrder + 49;
				GameController.Instance.inventoryController.inventoryArm.GetComponent<tk2dSprite>().SortingOrder = bg.SortingOrder + 50;

				for (int i = 0; i < GameController.Instance.inventoryCards.Length; i++) {
						if (GameController.Instance.inventoryCards[i] != null && GameController.Instance.inventoryCards[i].cardType == Card.CardType.Chest) {
								GameController.Instance.inventoryCards[i].MoveCardToLayer(bg.SortingOrder + 51);
								GameController.Instance.inventoryCards[i].transform.localPosition = new Vector3(GameController.Instance.inventoryCards[i].transform.localPosition.x, GameController.Instance.inventoryCards[i].transform.localPosition.y, 5);
						}
				}

				// hide pause button
				Transform pButton = GameController.Instance.uiController.pauseButton.transform;
				// The pause button moves up 200 and the deck and multiplier HUD fade to zero
				// alpha; CoToggle undoes both.
				HOTween.To(pButton, 1, "localPosition", new Vector3(pButton.localPosition.x, pButton.localPosition.y + 200f, pButton.localPosition.z), false, EaseType.EaseOutBack, 0);

				// hide deck info
				tk2dSprite iconL = GameController.Instance.uiController.deckIcon;
				tk2dTextMesh textL = GameController.Instance.uiController.deckText;
				HOTween.To(iconL, 0.6f, "color", new Color(iconL.color.r, iconL.color.g, iconL.color.b, 0f), false, EaseType.EaseInSine, 0);
				HOTween.To(textL, 0.6f, "color", new Color(textL.color.r, textL.color.g, textL.color.b, 0f), false, EaseType.EaseInSine, 0);
				
				// hide multiplier info
				tk2dSprite mIcon = GameController.Instance.uiController.multiplierIcon;
				tk2dTextMesh mText = GameController.Instance.uiController.multiplierText;
				HOTween.To(mIcon, 0.6f, "color", new Color(mIcon.color.r, mIcon.color.g, mIcon.color.b, 0f), false, EaseType.EaseInSine, 0);
				HOTween.To(mText, 0.6f, "color", new Color(mText.color.r, mText.color.g, mText.color.b, 0f), false, EaseType.EaseInSine, 0);
				
				// The inventory goes up 200 now and down 700 after the chest pickup; CoToggle's
				// +500 returns it to where it began.
				HOTween.To(inventoryPos.transform, 0.6f, "localPosition", new Vector3(inventoryPos.transform.localPosition.x, (inventoryPos.transform.localPosition.y + 200), inventoryPos.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
				HOTween.To(inventory.transform, 0.6f, "localPosition", new Vector3(inventory.transform.localPosition.x, (inventory.transform.localPosition.y + 200), inventory.transform.localPosition.z), false, EaseType.EaseOutSine, 0);

				// animate center
				HOTween.To(gameObject.transform, 0.6f, "localScale", Vector3.one, false, EaseType.EaseInSine, 0);
				
				// show result content
				int yPos = 0;
				// The resting height depends on the screen: height 1920 uses 220, 2048 or 1024
				// uses 140, the iphonex type uses -108 regardless of height, and anything else
				// uses 0.
				if (UIUtility.GetScreenHeight() == 1920) {
						yPos = 220;
				}
				if (UIUtility.GetScreenHeight() == 2048 || UIUtility.GetScreenHeight() == 1024) {
						yPos = 140;
				}
				if (UIUtility.GetIphoneType() == UIUtility.iPhoneType.iphonex) {
						yPos = -108;
				}

				AudioController.Play("resultscreen");

				HOTween.To(gameObject.transform, 0.6f, "localPosition", new Vector3(0, yPos, 0), false, EaseType.EaseInSine, 0);
				HOTween.To(shadow.transform, 0.6f, "localPosition", new Vector3(0, -450f, 0f), false, EaseType.EaseInSine, 0);
				HOTween.To(shadow.transform, 0.6f, "localScale", new Vector3(1f, 1f, 1f), false, EaseType.EaseInSine, 0);
				HOTween.To(shadow, 0.6f, "color", new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0.5f), false, EaseType.EaseInSine, 0);
				yield return new WaitForSeconds(0.6f);

				// Landing beat: a shake, result particles, a quick squash to 0.95 and back, then a
				// smaller shake.
				StartCoroutine(UIUtility.CoShake(10, 0.1f, GameController.Instance.GameAnchor.gameObject));
				StartCoroutine(CoResultParticle());

				HOTween.To(gameObject.transform, 0.1f, "localScale", new Vector3(0.95f, 0.95f, 0.95f), false, EaseType.EaseOutSine, 0);
				yield return new WaitForSeconds(0.1f);
				HOTween.To(gameObject.transform, 0.1f, "localScale", Vector3.one, false, EaseType.EaseInSine, 0);

				yield return new WaitForSeconds(0.05f);

				StartCoroutine(UIUtility.CoShake(8, 0.1f, GameController.Instance.GameAnchor.gameObject));

				// remove shadow
				shadow.gameObject.SetActive(false);

				// remove roll ui
				HOTween.To(rollUI.transform, 1, "localPosition", new Vector3(0f, -2200f, 0f), false, EaseType.EaseInSine, 0);
				// The roll leaves downward to -2200 over one second; diamonds burst from it only
				// on a win.
				rollAnim.Play("rollOut");

				if (hasWon) {
						StartCoroutine(CoSpawnDiamondsFromRoll());
				}

				yield return new WaitForSeconds(1);

				// result coin
				int currentHeist = HeistDataManager.Instance.currentHeistID;
				// The coin sprite name is resultCoin followed by the heist ID.
				resultCoin.SetSprite("resultCoin" + currentHeist);
				StartCoroutine(CoDisplayCoin());

				//toggle roll altogether
				rollUI.SetActive(false);

				StartCoroutine(UIUtility.CoShake(10, 0.2f, GameController.Instance.GameAnchor.gameObject));

				//toggle gameover
				if (newHighscore) {
						// The floater appears only for a new highscore in normal mode, placed half
						// a screen height below centre and 65 above bg.
						if (ObscuredPrefs.GetString("gameMode") == "normal") {
								// display highscore floater
								GameObject floater = Instantiate(highscoreFloaterPrefab);
								HighscoreFloaterController controller = floater.GetComponent<HighscoreFloaterController>();
								floater.transform.parent = GameController.Instance.GameAnchor;
								floater.transform.localPosition = new Vector3(0, -(UIUtility.GetScreenHeight() / 2), -1);
								controller.Setup(bg.SortingOrder + 65);
						}
				}

				// now add chest card to inventory on success
				if (hasWon) {

						// chestsCollected is 1 only when the chest was taken. The first slot
						// without a chest receives it and the count drops to 0, so later empty
						// slots are skipped.
						int chestsCollected = 0;
						if (hasCollectedChest) {
								chestsCollected = 1;
						}
						for (int i = 0; i < chestInventory.Count; i++) {
								if (!bool.Parse(chestInventory[i].hasChest) && chestsCollected > 0) {
										chestsCollected--;

										Card chest = null;
										// find correct chest card
										for (int j = 0; j < GameController.Instance.inventoryCards.Length; j++) {
												// When several Chest cards are in the game
												// inventory, the last one found is used.
												if (GameController.Instance.inventoryCards[j] != null && GameController.Instance.inventoryCards[j].cardType == Card.CardType.Chest) {
														chest = GameController.Instance.inventoryCards[j];
												}
										}

										// The slot is filled with type set to the heist ID, or -1
										// for daily chests, and rank set to the chest card's
										// current value.
										chestInventory[i].hasChest = "true";
										chestInventory[i].type = HeistDataManager.Instance.currentHeistID.ToString();
										// daily chest tag
										if (ObscuredPrefs.GetString("gameMode") == "daily") {
												chestInventory[i].type = "-1";
										}
										chestInventory[i].rank = chest.cardState.currentValue.ToString();

										// old highscore achievement
										if (chest.cardState.currentValue >= 10) {
												HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.chest);
										}
										
										// The moved card itself becomes this slot's shown chest,
										// so CoToggle later despawns it into ChestPool.
										resultMenuInventoryChests[i] = chest;

										// disable dragging so cards wont be placed on the chest
										chest.cardUI.ToggleDrag(true);

										// play chest pickup effect
										HOTween.To(chest.transform, 0.5f, "localPosition", new Vector3(chest.transform.localPosition.x, GameController.Instance.interactionController.GetCardSlotPosition(), chest.transform.localPosition.z), false, EaseType.EaseInSine, 0);
										// Pickup path: up to the card-slot height (0.5 s),
										// reparent to the slot and rise to 250 (0.7 s), drag back
										// on, a short pause, then shrink to 0.8 and settle at the
										// slot origin (0.8 s). Each wait matches its tween, so the
										// steps do not overlap.
										yield return new WaitForSeconds(0.5f);
										chest.transform.parent = slots[i];
										HOTween.To(chest.transform, 0.7f, "localPosition", new Vector3(0f, 250f, chest.transform.localPosition.z), false, EaseType.EaseOutSine, 0);
										yield return new WaitForSeconds(0.7f);
										chest.cardUI.ToggleDrag(false); // re enable dragging for inventory manager

										yield return new WaitForSeconds(0.2f);
										// inventory sound
										AudioController.Play("inventoryAdd");
										chest.transform.localPosition = new Vector3(chest.transform.localPosition.x, chest.transform.localPosition.y, 10);
										HOTween.To(chest.transform, 0.4f, "localScale", new Vector3(0.8f, 0.8f, 0f), false, EaseType.EaseInSine, 0);
										HOTween.To(chest.transform, 0.8f, "localPosition", new Vector3(0f, 0f, 10f), false, EaseType.EaseInSine, 0);
										yield return new WaitForSeconds(0.8f);

										// Once settled, the card leaves the raised inventory order
										// and sits three above bg.
										chest.cardUI.MoveCardToLayer(bg.SortingOrder + 3);
								} 
						}

						// save chest inventory
						ChestDataManager.Instance.Save();

						// remove "not chosen" chests visually from game mechanics
						if (chestsCollected == 1) {
								// A count still at 1 means no free slot took the chest, so every
								// remaining game inventory card is removed visually instead.
								foreach(Card card in GameController.Instance.inventoryCards) {
										if (card != null) {
												StartCoroutine(card.cardUI.CoRemoveCard(0.3f));
										}
								}
						}

						// save current game state and mark game over
						CloudSaveManager.Instance.SaveCurrentSaveWithProgressCheck();	
				}

				// reset game mechanics entities
				GameController.Instance.inventoryCards = new Card[3];

				// hide inventory
				GameController.Instance.inventoryController.inventoryHand.GetComponent<tk2dSprite>().SortingOrder = (bg.SortingOrder + 49);
				// The hand and arm orders are reapplied before the inventory drops 700 out of
				// view.
				GameController.Instance.inventoryController.inventoryArm.GetComponent<tk2dSprite>().SortingOrder = (bg.SortingOrder + 50);
				HOTween.To(inventoryPos.transform, 0.6f, "localPosition", new Vector3(inventoryPos.transform.localPosition.x, (inventoryPos.transform.localPosition.y - 700), inventoryPos.transform.localPosition.z), false, EaseType.EaseInSine, 0);
				HOTween.To(inventory.transform, 0.6f, "localPosition", new Vector3(inventory.transform.localPosition.x, (inventory.transform.localPosition.y - 700), inventory.transform.localPosition.z), false, EaseType.EaseInSine, 0);

				// allow advancing again
				canAdvanced = true;

				// No yields follow setting canAdvanced, so the leaderboard report and completion
				// flags below run in the same frame, before any button can act.
				if (hasWon) {
						if (ObscuredPrefs.GetString("gameMode") == "normal") {
								ReportHighscore(new Score(treasureScore, chestScore, equipmentIconString));
						}

						// save event for achievements event - update heist array for achievement
						string[] heistsComplete = ObscuredPrefs.GetString("heistsComplete").Split(',');
						// heistsComplete is a comma list of 0 and 1 flags: daily marks the last
						// entry, normal marks the current heist's index, and contract marks
						// nothing. For example, "1,0,1" after winning heist 1 becomes "1,1,1",
						// which has no 0 left and reports the heists achievement.
						if (ObscuredPrefs.GetString("gameMode") == "daily") {
								heistsComplete[heistsComplete.Length - 1] = "1";

						} else if (ObscuredPrefs.GetString("gameMode") == "normal") {
								heistsComplete[HeistDataManager.Instance.currentHeistID] = "1";
						}
						ObscuredPrefs.SetString("heistsComplete", string.Join(",", heistsComplete));
						if (!heistsComplete.Contains("0")) {
								HighscoreAchievementManager.Instance.ReportAchievement(HighscoreAchievementManager.AchievementType.heists);
						}
				}
		}

		#region HighscoreTable

		/// <summary>
		/// Uploads daily score to the server db.
		/// </summary>
		private IEnumerator CoUploadDailyScore(int score, int chest)
		{
				// only execute score upload and display scores with internet connection - real check needed for precise ne internet scenarios
				internetCheckDone = false;
				// Both flags are reset before the check starts, so a result from an earlier check
				// cannot be read.
				hasInternet = false;
				StartCoroutine(CoCheckInternet());
				// TIMING: wait for internet check to be done before executing the other internet dependant code line
				while (!internetCheckDone) {
						// Polled once per frame until CoCheckInternet finishes.
						yield return null;
				}

				if (hasInternet) {

						errorText.SetText(LanguageManager.GetText("error.upload"));
						
						DateTime fixedDailyTime = new DateTime();
						fixedDailyTime = System.Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));
						WWWForm upload = new WWWForm();
						upload.AddField("userid", ObscuredPrefs.GetString("ID"));
						upload.AddField("username", ObscuredPrefs.GetString("username"));
						upload.AddField("score", score.ToString());
						upload.AddField("chest", chest.ToString());
						// The date is year, month and day of fixedDailyTime joined by hyphens
						// without zero padding; the current replay is sent along with the score.
						upload.AddField("date", fixedDailyTime.Year + "-" + fixedDailyTime.Month + "-" + fixedDailyTime.Day);
						upload.AddField("replay", ReplayManager.Instance.GetCurrentReplay());

						string url = "http://www.studio.example/CardThief/Daily/uploadDailyScoreWithReplay.php";
						WWW www = new WWW(url, upload);
						yield return www;

						// The table is fetched once the upload finishes, whether or not the upload
						// reported an error.
						StartCoroutine(CoDisplayDailyScores());

				} else {
						errorText.SetText(LanguageManager.GetText("error.nointernet"));
				}
				yield return null;
		}

		private IEnumerator CoDisplayDailyScores()
		{
				// display current highscores table
				errorText.SetText(LanguageManager.GetText("error.loading.highscores"));

				DateTime fixedDailyTime = new DateTime();
				fixedDailyTime = System.Convert.ToDateTime(ObscuredPrefs.GetString("fixedDailyTime"));
				// The query uses the unpadded year, month and day of fixedDailyTime, the same day
				// the upload used.
				string url = "http://www.studio.example/CardThief/Daily/getDailyScoresWithReplay.php?year=" + fixedDailyTime.Year + "&month=" + fixedDailyTime.Month + "&day=" + fixedDailyTime.Day;
				WWW requestHighscores = new WWW(url);
				yield return requestHighscores;

				if (requestHighscores.error == null) {

						// Rows are built in server order, with rank, name, score and chest all
						// taken from the response.
						DailyHighscoreTable dailyHighscoreTable = JsonConvert.DeserializeObject<DailyHighscoreTable>(requestHighscores.text);

						// null if table is empty
						if (dailyHighscoreTable == null) {
								errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
						} else {

								// parse and create table
								int row_x = 640;
								int row_y = 0;
								for (int i = 0; i < dailyHighscoreTable.dailyHighscores.Count; i++) {

										ResultItemController item = Instantiate(resultItemPrefab).GetComponent<ResultItemController>();
										item.transform.parent = content;
										item.transform.localPosition = new Vector3(row_x, row_y, 12f);               // for ui consistency set a z for table item
										item.transform.localScale = Vector3.one;
										item.MoveToLayer(bg.SortingOrder); // moves all elements to the correct layer
										item.rankText.SetText(dailyHighscoreTable.dailyHighscores[i].rank + ".");
										item.playerText.SetTextWithMaxLines(dailyHighscoreTable.dailyHighscores[i].username, 1);
										item.scoreText.SetText(dailyHighscoreTable.dailyHighscores[i].dailyScore + "");
										item.chestText.SetText(dailyHighscoreTable.dailyHighscores[i].dailyChest + "");

										// coop mode, no equipment displayed
										for (int j = 0; j < 3; j++) {
												item.equipmentIcons[j].gameObject.SetActive(false);
										}

										row_y -= 160;

										// Matching the stored player ID reveals the player's own
										// rank beside their result.
										if (dailyHighscoreTable.dailyHighscores[i].userID == ObscuredPrefs.GetString("ID")) {
												playerRankText.gameObject.SetActive(true);
												playerRankText.SetText(dailyHighscoreTable.dailyHighscores[i].rank + ".");
										}
								}

								if (dailyHighscoreTable.dailyHighscores.Count > 0) {
										errorText.SetText(string.Empty);
										// Scrolling is recalculated only beyond four rows.
										if (dailyHighscoreTable.dailyHighscores.Count > 4) {
												scrollUI.CalculateContentLength(20f);
										}
								} else {
										errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
								}
						}
				} else {
						errorText.SetText(LanguageManager.GetText("error.highscores.load"));
				}		
				yield return null;
		}

		/// <summary>
		/// Coroutine for checking internet connection
		/// </summary>
		private IEnumerator CoCheckInternet()
		{
				// valid for mobile platforms, desktops etc. use const WWW
				if (Application.internetReachability == NetworkReachability.NotReachable) {
						// With no reachability the check ends at once; otherwise a real request
						// decides. Every branch sets hasInternet before internetCheckDone, so
						// pollers see the final value.
						hasInternet = false; 
						internetCheckDone = true;
				} else {
						// not valid for device - only google.com
						WWW www = new WWW("http://www.google.com");
						yield return www;
						// If reading the error throws, the check still completes as offline, so
						// the polling loops are not left waiting.
						try {
								if (!string.IsNullOrEmpty(www.error)) {
										hasInternet = false; 
										internetCheckDone = true;
								} else {
										hasInternet = true;
										internetCheckDone = true;
								}	
						} catch (Exception) {
								hasInternet = false;
								internetCheckDone = true;
						}  
				}
		}

		/// <summary>
		/// Upload method for contracts.
		/// </summary>
		private IEnumerator CoUploadContractScore(int score, int chest)
		{
				// only execute score upload and display scores with internet connection - real check needed for precise ne internet scenarios
				internetCheckDone = false;
				hasInternet = false;
				StartCoroutine(CoCheckInternet());
				// TIMING: wait for internet check to be done before executing the other internet dependant code line
				while (!internetCheckDone) {
						yield return null;
				}

				// current contract data
				Contract currentContract = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")];
				int thiefID = currentContract.thiefID;
				// The contract date is the unlock date for unlocked contracts and the creation
				// date otherwise; the fetch, upload and backup all use this choice.
				DateTime time = System.Convert.ToDateTime(currentContract.creationDate);
				if (currentContract.isUnlocked) {
						time = System.Convert.ToDateTime(currentContract.unlockDate);
				}
				// Commas become slashes; for example, "3,7,12" becomes "3/7/12".
				string equipmentCards = ThiefDataManager.Instance.thieves.thief[thiefID].selectedEquipmentCards.Replace(",", "/");

				// upload this if internet is available
				if (hasInternet) {
						errorText.SetText(LanguageManager.GetText("error.upload"));
						string url = string.Empty;

						// TIMING: first request all current contract scores to check if new score is higher than the old score
						url = "http://www.studio.example/CardThief/contracts/getHighscores.php?year=" + time.Year + "&month=" + time.Month + "&day=" + time.Day + "&thiefid=" + thiefID;
						WWW requestHighscores = new WWW(url);
						yield return requestHighscores;

						bool hasScoredAlready = false; // default to false, as our default behavior suggests its a new score
						bool newScoreIsBetter = true;

						// only use score when we dont have internet or when player score is better than old score
						if (requestHighscores.error == null) {
								// remove potential whitespace pls
								string json = Regex.Replace(requestHighscores.text, @"\s+", string.Empty);
								// Whitespace is stripped from the whole response before parsing.
								ContractDataObject contractData = JsonConvert.DeserializeObject<ContractDataObject>(json);
								for (int i = 0; i < contractData.contractData.contractHighscores.Count; i++) {
										// The stored ID must parse as an int for this match.
										if (contractData.contractData.contractHighscores[i].userid == int.Parse(ObscuredPrefs.GetString("ID"))) {
												hasScoredAlready = true;

												int tS = score; int tC = chest;
												int dailyS = contractData.contractData.contractHighscores[i].score;
												int dailyC = contractData.contractData.contractHighscores[i].chest;

												// check for treasure, if new score has more treasure then its better
												if (tS > dailyS) {
														// Treasure decides first, chest only breaks ties,
														// and a full tie counts as not better: an old 20/5
														// loses to a new 20/7 and beats a new 19/9. With
														// several entries for this player, the last one
														// decides.
														newScoreIsBetter = true;
														// if same, check by chest; new score chest greater then new score is better
												} else if (tS == dailyS) {
														if (tC > dailyC) {
																newScoreIsBetter = true;
														} else {
																newScoreIsBetter = false;
														}
														// new score is worse, ignore
												} else if (tS < dailyS) {
														newScoreIsBetter = false;
												}
										}
								}

								// prepare ContractHighscore upload
								WWWForm upload = new WWWForm();
								upload.AddField("userid", ObscuredPrefs.GetString("ID"));
								upload.AddField("username", ObscuredPrefs.GetString("username"));
								upload.AddField("score", score.ToString());
								upload.AddField("chest", chest.ToString());
								upload.AddField("date", time.Year + "-" + time.Month + "-" + time.Day);
								upload.AddField("thiefid", thiefID.ToString());
								upload.AddField("replay", ReplayManager.Instance.GetCurrentReplay());
								// bool.ToString sends True or False.
								upload.AddField("updateScore", hasScoredAlready.ToString()); // indicates new score or update of already existing player score
								upload.AddField("equipmentCards", equipmentCards);

								// TIMING: only upload new highscore when we're under the current database highscore; score update otherwise
								if (newScoreIsBetter) {
										// upload contract results
										url = "http://www.studio.example/CardThief/contracts/uploadContractScoreWithReplay.php";
										WWW www = new WWW(url, upload);
										yield return www;
								}
						} else {
								// A failed fetch backs the result up locally instead of uploading,
								// and the table is still requested below.
								BackupCurrentContractResult(
										ObscuredPrefs.GetString("ID"), ObscuredPrefs.GetString("username"),
										score, chest, time.Year + "-" + time.Month + "-" + time.Day,
										thiefID, ReplayManager.Instance.GetCurrentReplay(), equipmentCards
								);
						}
						StartCoroutine(CoDisplayContractScores());

				} else {
						// Offline results are backed up too, and no table is fetched.
						BackupCurrentContractResult(
								ObscuredPrefs.GetString("ID"), ObscuredPrefs.GetString("username"),
								score, chest, time.Year + "-" + time.Month + "-" + time.Day,
								thiefID, ReplayManager.Instance.GetCurrentReplay(), equipmentCards
						);
						errorText.SetText(LanguageManager.GetText("error.nointernet"));
				}
				yield return null;
		}

		/// <summary>
		/// Writes the contract score to the local device as a backup for a possible lost internet connection
		/// </summary>
		/// <param name="userID">User I.</param>
		/// <param name="username">Username.</param>
		/// <param name="score">Score.</param>
		/// <param name="chest">Chest.</param>
		/// <param name="date">Date.</param>
		/// <param name="thiefID">Thief I.</param>
		/// <param name="replay">Replay.</param>
		/// <param name="equipmentCards">Equipment cards.</param>
		private void BackupCurrentContractResult(string userID, string username, int score, int chest, string date, int thiefID, string replay, string equipmentCards)
		{
				// create object
				ContractHighscoreBackup chb = new ContractHighscoreBackup();
				// One backup slot under a fixed key, so each call replaces the previous backup.
				// userID must parse as an int.
				chb.userid = int.Parse(userID);
				chb.username = username;
				chb.score = score;
				chb.chest = chest;
				chb.thiefID = thiefID;
				chb.date = date;
				chb.replay = replay;
				chb.equipmentCards = equipmentCards;

				// serialize and save
				ObscuredPrefs.SetString("contractHighscoreBackup", JsonConvert.SerializeObject(chb));
				ObscuredPrefs.Save();
		}

		/// <summary>
		/// Display highscores of current contract.
		/// </summary>
		private IEnumerator CoDisplayContractScores()
		{
				// current contract data
				Contract currentContract = ContractsManager.Instance.currentContracts.contracts[ObscuredPrefs.GetInt("currentContractID")];
				int thiefID = currentContract.thiefID;
				DateTime time = System.Convert.ToDateTime(currentContract.creationDate);
				if (currentContract.isUnlocked) {
						time = System.Convert.ToDateTime(currentContract.unlockDate);
				}

				// fetch highscores for contract
				string url = "http://www.studio.example/CardThief/contracts/getHighscores.php?year=" + time.Year + "&month=" + time.Month + "&day=" + time.Day + "&thiefid=" + thiefID;
				print(url);
				WWW requestHighscores = new WWW(url);
				yield return requestHighscores;

				// Rows follow server order; unlike the upload path, this response is parsed
				// without stripping whitespace.
				if (requestHighscores.error == null) {
						string json = requestHighscores.text;
						ContractDataObject contractData = JsonConvert.DeserializeObject<ContractDataObject>(json);
						
						if (contractData.contractData.contractHighscores.Count > 0) {
								errorText.SetText(string.Empty);

								// row positions for highscore display
								int row_x = 640;
								int row_y = 0;

								// create table highscore items
								for (int i = 0; i < contractData.contractData.contractHighscores.Count; i++) {

										ResultItemController item = Instantiate(resultItemPrefab).GetComponent<ResultItemController>();
										item.transform.parent = content;
										item.transform.localPosition = new Vector3(row_x, row_y, 12f);               // for ui consistency set a z for table item
										item.transform.localScale = Vector3.one;
										item.MoveToLayer(bg.SortingOrder); // moves all elements to the correct layer
										item.rankText.SetText(contractData.contractData.contractHighscores[i].rank + ".");
										item.playerText.SetTextWithMaxLines(contractData.contractData.contractHighscores[i].username, 1);
										item.scoreText.SetText(contractData.contractData.contractHighscores[i].score + "");
										item.chestText.SetText(contractData.contractData.contractHighscores[i].chest + "");

										// hide equipment cards
										for (int j = 0; j < 3; j++) {
												item.equipmentIcons[j].gameObject.SetActive(false);
										}

										row_y -= 160;
								}

								// Scroll length is recalculated from two rows on.
								if (contractData.contractData.contractHighscores.Count > 1) {
										scrollUI.CalculateContentLength(20f);
								}
						} else {
								errorText.SetText(LanguageManager.GetText("error.highscores.empty"));
						}
				} else {
						errorText.SetText(LanguageManager.GetText("error.highscores.load"));
				}
				yield return null;
		}

		/// <summary>
		/// Orders numeric strings by value and anything else, such as empty, by culture-aware
		/// string comparison, so "10" follows "9" rather than preceding it.
		/// </summary>
		public class MixedNumbersAndStringsComparer : IComparer<string> {
				
				public int Compare(string x, string y) {
						double d1, d2;
						// Both strings must parse for a numeric compare; a number against a word
						// falls back to string order, where digits sort before letters.
						if (double.TryParse(x, out d1) && double.TryParse(y, out d2)) {
								return d1.CompareTo(d2);
						}

						return string.Compare(x, y);
				}
		}

		#endregion
}
