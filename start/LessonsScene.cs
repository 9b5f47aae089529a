// The start's LessonsScene: built in code in place of the scene file. The list's rows are spawned by
// LessonsController; each row's place is marked by name so that `tap lessonAll` or `tap lesson0` ..
// `tap lesson9` (in the list's order) touches that row's Play button.
using UnityEngine;

namespace GameStart
{
	public static class LessonsScene
	{
		public static void Register()
		{
			Wiring.Skip.Add("LessonItemController.lessonsController");
			// The row's Play button lies on the row's place.
			Wiring.Prefab("LessonItem", typeof(LessonItemController)).GetComponent<LessonItemController>().lessonButton.transform.localPosition = new Vector3(0, 0, -1);
			Engine.RegisterScene("LessonsScene", Build);
		}

		static void Build()
		{
			Scenes.Camera();
			Scenes.Pool(Wiring.Prefab("LessonItem"));
			var lessons = Wiring.Root("Lessons", typeof(LessonsController)).GetComponent<LessonsController>();
			// The rows' places, as LessonsController.Start lays them out: 550 apart from y -500 down.
			for (int i = -1; i < 10; i++)
			{
				var mark = new GameObject(i < 0 ? "lessonAll" : "lesson" + i).transform;
				mark.parent = lessons.scrollContent;
				mark.localPosition = new Vector3(640, -500 - 550 * (i + 1), 0);
			}
		}
	}
}
