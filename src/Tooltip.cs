/*
 * Holds a tooltip's sprite and animator references, set in the inspector.
 */
using UnityEngine;
#pragma warning disable 

public class Tooltip : MonoBehaviour {

	//components 
	public tk2dSprite sprite;
	public tk2dSpriteAnimator animator;
}
