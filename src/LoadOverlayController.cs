/*
 * Holds the loading overlay's backdrop, label and animation sprite for LoadManager.
 */
using UnityEngine;

public class LoadOverlayController : MonoBehaviour
{
	public tk2dSlicedSprite overlay;
	public tk2dTextMesh text;
	public tk2dSprite anim;
}
