// The start's VaultScenes: built in code in place of the scene files.
using System;
using UnityEngine;

namespace GameStart
{
	public static class VaultScenes
	{
		public static void Register()
		{
		}
	}
}
