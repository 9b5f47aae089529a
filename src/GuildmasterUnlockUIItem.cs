/*
 * Holds one unlock requirement slot: count text, icon parent, spawned icons and empty box.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildmasterUnlockUIItem : MonoBehaviour {

	public tk2dTextMesh unlockText;
	public GameObject unlockIconStack;
	public List<tk2dSprite> insigniaIcons;
	
	public tk2dSprite unlockIconBox;

}
