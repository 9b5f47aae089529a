// The start's GameScene: built in code in place of the scene files.
using System;
using UnityEngine;

namespace GameStart
{
	public static class GameScene
	{
		public static void Register()
		{
		}
	}
}
