using UnityEngine;
using System.Collections;
using System;
using HoloToolkit.Unity;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;

public class DailyHeistController : MonoBehaviour {
	DateTime fixedDailyTime;
	DateTime serverTime;
	public MainController mainController;
	public GameObject UsernameMenuPrefab;
	public Transform mainAnchor;
	public GameObject dailyResultMenuPrefab;
	public SeededDeckCreator seededDeckCreator;
	public tk2dSlicedSprite overlay;
	public GameObject overlayPrefab;

	public void ToggleMainUIInteraction(bool active){
		GameObject[] sceneObjects = GameObject.FindGameObjectsWithTag("button");
		foreach(GameObject obj in sceneObjects)
		{
			obj.GetComponent<BoxCollider>().enabled = active;
		}
	}
	IEnumerator CoDisplayLoadOverlay(int layer)
	{
		overlay = Instantiate(overlayPrefab).GetComponent<tk2dSlicedSprite>();
		overlay.transform.position = new Vector3(0,0, -2);
		overlay.SortingOrder = layer;
		overlay.color = new Color(0, 0, 0, 0);
		
		HOTween.To(overlay, 0.3f, "color",  new Color(0, 0, 0, 0.5f), false, EaseType.EaseOutSine, 0.0f);
		#if UNITY_ANDROID
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
		#endif
		yield return null;
	}
	IEnumerator CoRemoveLoadOverlay()
	{
		#if UNITY_ANDROID
		Handheld.StopActivityIndicator();
		#endif
		if(overlay != null)
		{
			
			HOTween.To(overlay, 0.3f, "color",  new Color(0, 0, 0, 0.0f), false, EaseType.EaseOutSine, 0.0f);
			yield return new WaitForSeconds(0.3f);
			Destroy(overlay.gameObject);
		}
	}
	public IEnumerator CoGetDailyHeist()
	{
		ToggleMainUIInteraction(false);
		StartCoroutine(CoDisplayLoadOverlay(99));
		bool InternetConnectivity = false;
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			InternetConnectivity = false;
			ObscuredPrefs.SetBool("hasDoneDailyDeck", false);
			ObscuredPrefs.Save();
			ToggleMainUIInteraction(true);
		} else {
			WWW www = new WWW ("http://www.google.com");
			yield return www;
			try {
				if (!string.IsNullOrEmpty (www.error)) {
					InternetConnectivity = false;
				} else {
					InternetConnectivity = true;
				}
			} catch {
				InternetConnectivity = false;
			}
		}

		if (InternetConnectivity) {
			string url = "http://www.game-backend.example/time.php";
			
			WWW servertime = new WWW (url);
			
			yield return servertime;
			
			if (servertime.error == null) {
				bool createError = true;
				
				string item = System.Text.Encoding.UTF8.GetString (servertime.bytes).Trim ();
				if (item.Length != 0) {
					char firstChar = item [0];
					
					string firstCharString = firstChar.ToString ();
					if (firstCharString == "0" ||
					    firstCharString == "1" ||
					    firstCharString == "2" ||
					    firstCharString == "3" ||
					    firstCharString == "4" ||
					    firstCharString == "5" ||
					    firstCharString == "6" ||
					    firstCharString == "7" ||
					    firstCharString == "8" ||
					    firstCharString == "9") {
						createError = false;
					}
				}
				if (!createError && servertime.error == null && item.Length != 0) {
					fixedDailyTime = new DateTime();
					serverTime = new DateTime();
					
					serverTime = DateTime.ParseExact (item, "ddMMyyyyHHmmss", null);
					
					if (ObscuredPrefs.GetString ("fixedDailyTime") != string.Empty) {
						fixedDailyTime = Convert.ToDateTime (ObscuredPrefs.GetString ("fixedDailyTime"));
					}
					if (ObscuredPrefs.GetString ("fixedDailyTime") != string.Empty) {
						if (fixedDailyTime.Date != serverTime.Date) {
							//create
							if (string.IsNullOrEmpty (ObscuredPrefs.GetString ("username")) && 
								string.IsNullOrEmpty (ObscuredPrefs.GetString ("ID"))) {
								StartCoroutine (CoLoadUsernameMenu ());
							} else {
								ObscuredPrefs.SetString ("fixedDailyTime", serverTime.ToString ("s"));
								ObscuredPrefs.Save ();
								StartCoroutine (CoLoadDaily ());
							}
							
						} else {
							//already has a date check if it has been completed
							if (!ObscuredPrefs.GetBool ("hasDoneDailyDeck")) {
								
								if (string.IsNullOrEmpty (ObscuredPrefs.GetString ("username")) && 
								    string.IsNullOrEmpty (ObscuredPrefs.GetString ("ID"))) {
									StartCoroutine (CoLoadUsernameMenu ());
								} else {
									
									StartCoroutine (CoLoadDaily ());
								}
							}else{
								//display result menu
								StartCoroutine (CoRemoveLoadOverlay ());
								DailyResultMenuController resultMenuController = Instantiate(dailyResultMenuPrefab).GetComponent<DailyResultMenuController>();
								resultMenuController.transform.parent = mainAnchor;
								resultMenuController.transform.localPosition = new Vector3(0, 1800, 0);
								resultMenuController.time = serverTime;
								resultMenuController.Display();
							}
						}
					} else {
						ObscuredPrefs.SetString ("fixedDailyTime", serverTime.ToString ("s"));
						ObscuredPrefs.Save ();
						if (string.IsNullOrEmpty (ObscuredPrefs.GetString ("username")) && 
						    string.IsNullOrEmpty (ObscuredPrefs.GetString ("ID"))) {
							StartCoroutine (CoLoadUsernameMenu ());
						} else {
							StartCoroutine (CoLoadDaily ());
						}

					}
				} else {
					StartCoroutine (CoRemoveLoadOverlay ());
					ObscuredPrefs.SetBool ("hasDoneDailyDeck", false);
					ObscuredPrefs.Save ();
					ToggleMainUIInteraction(true);
				}
			} else {
				StartCoroutine (CoRemoveLoadOverlay ());
				ObscuredPrefs.SetBool ("hasDoneDailyDeck", false);
				ObscuredPrefs.Save ();
				ToggleMainUIInteraction(true);
			}
		} else {
			StartCoroutine (CoRemoveLoadOverlay ());
			ObscuredPrefs.SetBool ("hasDoneDailyDeck", false);
			ObscuredPrefs.Save ();
			ToggleMainUIInteraction(true);
		}

		
		yield return null;
	}
	public IEnumerator CoLoadDaily()
	{
		DateTime date = Convert.ToDateTime(ObscuredPrefs.GetString ("fixedDailyTime"));
		
		int seed = int.Parse(date.Year.ToString()+date.Month.ToString()+date.Day.ToString());
		
		
		ObscuredPrefs.SetString("dailyDeck", seededDeckCreator.GetSeededDeckJson(seed));
		ObscuredPrefs.SetBool ("hasDoneDailyDeck", true);
		ObscuredPrefs.SetString ("gameMode", "daily");
		ObscuredPrefs.Save ();
		ObscuredPrefs.SetString ("sceneToLoad", "GameScene");

		if(overlay)
		{
			StartCoroutine(CoRemoveLoadOverlay());
		}

		HeistDataManager.Instance.currentHeistID = -1;
		if(AudioController.IsPlaying("theme"))
		{
			AudioController.Stop("theme", 1.0f);
		}
		LoadManager.Instance.LoadScene ("LoadScene", 250);
		yield return null;
	}
	IEnumerator CoLoadUsernameMenu()
	{
		StartCoroutine(CoRemoveLoadOverlay());
		
		string url = "http://game-backend.example/Matchagon/Daily/getID.php";
		WWW www = new WWW(url);
		yield return www;
		if(www.error == null)
		{
			string res = www.text; // 'text' contains the return data.
			string ID = System.Text.RegularExpressions.Regex.Replace(res, @"\s+", string.Empty); // trim all empty space
			ObscuredPrefs.SetString("ID", ID);
			ObscuredPrefs.Save();
			UsernameMenuController usernameMenuController = Instantiate(UsernameMenuPrefab).GetComponent<UsernameMenuController>();
			usernameMenuController.transform.parent = mainAnchor;
			usernameMenuController.transform.localPosition = new Vector3(0, 1800, 0);
			usernameMenuController.usernameInputDone = false;
			usernameMenuController.Setup(this);
		}
		else
		{
			ObscuredPrefs.SetBool ("hasDoneDailyDeck", false);
			ObscuredPrefs.Save ();
			ToggleMainUIInteraction(true);
		}
		yield return null;
	}
}
