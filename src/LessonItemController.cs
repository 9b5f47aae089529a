/*
 * Sets up one row in the lessons list. When its play button is clicked, it writes the tutorial
 * settings and the list's scroll position to ObscuredPrefs and loads GameScene through LoadScene.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class LessonItemController : MonoBehaviour {
	public tk2dTextMesh lessonText;
	public tk2dUIItem lessonButton;
	public tk2dTextMesh lessonButtonText;
	TutorialController.TutorialLesson currentLesson;

	public tk2dTiledSprite ropeL;
	public tk2dTiledSprite ropeR;

	bool completeTutorial = false;

	public LessonsController lessonsController;

	/// <summary>
	/// An id of -1 marks the complete-tutorial row: it starts from HowToMove, and Play then writes
	/// isLesson as false. Any other id plays only the given lesson.
	/// </summary>
	public void Setup(TutorialController.TutorialLesson lesson, int id) {

		lessonText.SetText(LanguageManager.GetText("lesson."+(int)lesson));
		lessonButtonText.SetText(LanguageManager.GetText("button.play"));

		lessonButton.sendMessageTarget = gameObject;
		lessonButton.SendMessageOnClickMethodName = "Play";

		if(id == -1) {
			currentLesson = TutorialController.TutorialLesson.HowToMove;
			completeTutorial = true;
		} else {
			currentLesson = lesson;
		}

		// The all row gets ropes 3000 units wide, keeping their existing height.
		if(lesson == TutorialController.TutorialLesson.all) {
			ropeL.dimensions = new Vector2(3000, ropeL.dimensions.y);
			ropeR.dimensions = new Vector2(3000, ropeL.dimensions.y);
		}
	}

	void Play() {
		ObscuredPrefs.SetString("gameMode", "tutorial");
		ObscuredPrefs.SetInt("currentLesson", (int)currentLesson);
		
		if(AudioController.IsPlaying("theme")) {
			AudioController.Stop("theme", 1f);
		}
		
		if(completeTutorial) {
			ObscuredPrefs.SetBool("isLesson", false);
		} else {
			ObscuredPrefs.SetBool("isLesson", true);
		}

		ObscuredPrefs.SetString("sceneToLoad", "GameScene");
		// Stored so LessonsController can restore the list's scroll position when the player
		// returns.
		ObscuredPrefs.SetFloat("lessonsPosition", lessonsController.scrollContent.transform.localPosition.y);

		ObscuredPrefs.Save();

		LoadManager.Instance.LoadScene("LoadScene", 250);
	}
}
