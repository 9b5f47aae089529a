using UnityEngine;
using Vectrosity;

/// <summary>
/// Registers the "Arrow" end cap once at wake, so lines using it need this object present
/// beforehand.
/// </summary>
public class VectorLineSetup : MonoBehaviour {

	/* attributes   */
	public Texture2D lineTex;
	public Texture2D frontTex;
	public Texture2D backTex;
	/* components   */

	/* privates     */	

	/*----------------------------------------------------------------------------------
    * VectorLightSetup 1 Awake()
    *-------------------------------------------------------------------------------------*/
	private void Awake() {
		// Setup for the vector line drawing arrows white
		VectorLine.SetEndCap("Arrow", EndCap.Both, new Texture2D[] {
			lineTex,
			backTex,
			frontTex
		});	
	}
}
