/*
 * Builds the scrollable lessons screen. It sizes the scroll area to the screen, spawns one
 * LessonItem for the complete tutorial and one per lesson, switches the music to the menu tracks
 * and restores the saved scroll position. Back and each item's Play save that position before
 * loading LoadScene.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LessonsController : MonoBehaviour {

	public Transform scrollContent;
	public tk2dUIScrollableArea scrollUI;
	public tk2dUIItem backButton;

	void Back() {
		ObscuredPrefs.SetFloat("lessonsPosition", scrollContent.transform.localPosition.y);
		ObscuredPrefs.SetInt("lastSelectedMainScreen", 1);
		ObscuredPrefs.Save();
		
		ObscuredPrefs.SetString("sceneToLoad", "MainScene");
		LoadManager.Instance.LoadScene("LoadScene", 250);	
	}

	// Use this for initialization
	void Start () {	
		LoadManager.Instance.StartCoroutine(LoadManager.Instance.CoHideLoadOverlay(250));

		backButton.sendMessageTarget = gameObject;
		backButton.SendMessageOnClickMethodName = "Back";

		int height = UIUtility.GetScreenHeight();
		scrollUI.VisibleAreaLength = (height);
		BoxCollider collider = scrollUI.GetComponent<BoxCollider>();
		collider.size = new Vector3(collider.size.x, (height), collider.size.z);
		// The collider spans the full screen height and is centred half a height below the origin,
		// so it hangs downward; a height of 1136 gives size y 1136 and centre y -568.
		collider.center = new Vector3 (collider.center.x, (height/2)*-1, collider.center.z);

		int x = 640;
		int y = -500;

		LessonItemController lesson;
		lesson = PathologicalGames.PoolManager.Pools["Pool"].Spawn("LessonItem").GetComponent<LessonItemController>();
		lesson.transform.parent = scrollContent.transform;
		lesson.transform.localPosition = new Vector3(x, y, 0);
		lesson.lessonsController = this;
		lesson.Setup(TutorialController.TutorialLesson.all, -1);

		// Rows are 550 units apart: the complete-tutorial row at y -500, then lessons at -1050,
		// -1600 and so on.
		y -= 550;

		// Spawns one row per enum name except one, casting indices 0 through name count minus two
		// to the lesson type.
		for(int i = 0; i < System.Enum.GetNames(typeof(TutorialController.TutorialLesson)).Length-1; i++) {
			lesson = PathologicalGames.PoolManager.Pools["Pool"].Spawn("LessonItem").GetComponent<LessonItemController>();
			lesson.transform.parent = scrollContent.transform;
			lesson.transform.localPosition = new Vector3(x, y, 0);
			lesson.lessonsController = this;
			lesson.Setup((TutorialController.TutorialLesson)i, i);
			y -= 550;
		}

		// Measures the spawned rows with a 40-unit margin, then shortens the result by 2000 units.
		scrollUI.CalculateContentLength(40);
		scrollUI.ContentLength = (scrollUI.ContentLength - 2000);
		
		if(AudioController.IsPlaying("atmo3")) {
			AudioController.Stop("atmo3", 1f);
		}

		if(AudioController.IsPlaying("gameTheme")) {
			AudioController.Stop("gameTheme", 1f);
		}

		if(!AudioController.IsPlaying("theme") && AudioController.GetCategoryVolume("Music") != 0) {
			AudioController.Play("theme", 0.6f, 0, Random.Range(0, 200)).FadeIn(1f);
		}

		if(!AudioController.IsPlaying("atmo2") && AudioController.GetCategoryVolume("Music") != 0) {
			AudioController.Play("atmo2").FadeIn(1f);
		}

		// Restores the scroll offset saved by Back or by a lesson's Play.
		if(ObscuredPrefs.HasKey("lessonsPosition")) {
			scrollContent.transform.localPosition = new Vector3(scrollContent.transform.localPosition.x, ObscuredPrefs.GetFloat("lessonsPosition"), scrollContent.transform.localPosition.z);
		}
	}
}
