/*
 * Plays a "sleep" sound while the scrolling menu content is near the top and stops it when
 * scrolled away, checking once per second.
 */
using UnityEngine;
using System.Collections;
using HoloToolkit.Unity;

public class GnomiSleep : MonoBehaviour {

	private bool isSleeping = false;
	public MenuScrollController menuScrollController;
	// Use this for initialization
	void Start () {
		StartCoroutine(CoCheckSleep());
	}
	IEnumerator CoCheckSleep(){
		WaitForSeconds wait = new WaitForSeconds(1.0f);
		while(true){
			float dist = Mathf.Abs(menuScrollController.content.transform.position.y);
			// isSleeping keeps the sound from restarting each tick; at exactly 1000 neither branch
			// fires. Play and stop are skipped when the "Sound" category volume is zero.
			if(dist < 1000 && !isSleeping){
				if(AudioController.GetCategoryVolume("Sound") != 0){
					
					AudioController.Play("sleep").FadeIn(1.0f);
				}
				isSleeping = true;
			}
			else if(dist > 1000 && isSleeping){

				if(AudioController.GetCategoryVolume("Sound") != 0){		
					AudioController.Stop("sleep", 1.0f);
				}
				isSleeping = false;
			}
			yield return wait;
		}
	}


}
