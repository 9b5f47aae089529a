/*
 * Plays the guild master's animation, chest clip, potion particles and sounds from one coroutine
 * that takes an animation type. Start makes the whole animation draw at one sorting order with no
 * tint and leaves the potion particles off. Each CoPlayGuildMasterAnim call first turns potion
 * emission off. It then sets the main sequence, and the chest state read from hasChest and
 * chestOpen. The menu case waits and then chains to working or idle, and the idle, menu and potion
 * cases stop the lockpick sound that working starts.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;
using GAF;
using GAF.Core;

public class GuildMasterAnimationController : MonoBehaviour{

	public GAFMovieClip guildMasterSWF;

	public GAFMovieClip idleClip;
	public GAFMovieClip menuClip;
	public GAFMovieClip workingClip;
	public GAFMovieClip potionClip;
	public GAFMovieClip chestClip;

	public ParticleSystem potionPart;
	public bool hasChest = false;
	public bool chestOpen = false;
	public enum GuildMasterAnimType{
		idle,
		menu,
		working,
		potion
	}

	// Use this for initialization
	void Start () {
		// Every renderer under the animation root gets sorting order 22, so all its pieces draw at
		// one order.
		foreach(Renderer r in guildMasterSWF.GetComponentsInChildren<Renderer>()){
			r.sortingOrder = 22;
		}
		foreach(GAFMovieClip c in guildMasterSWF.GetComponentsInChildren<GAFMovieClip>()){
			// White with a zero offset clears any tint left on a child clip.
			c.setColorAndOffset(new Color(1.0f,1.0f,1.0f,1.0f),Vector4.zero);
		}

		// The rate is set here once, so the potion case only has to switch emission on.
		potionPart.SetEmissionRate(6);
		potionPart.EnableEmission(false);
	}

	public IEnumerator CoPlayGuildMasterAnim (GuildMasterAnimType type) {
		print("Set emisson");
		potionPart.EnableEmission(false);
		switch(type){
			case GuildMasterAnimType.idle:
				if(AudioController.IsPlaying("guildMasterLockpick")){
					AudioController.Stop("guildMasterLockpick",1.0f);
				}
				guildMasterSWF.setSequence("idle",true);
				if(hasChest){
					// The chest is first set to closed. If chestOpen is true, it is switched to
					// the open sequence and played. With no chest it shows the empty sequence
					// instead.
					chestClip.setSequence("closed",true);
					if(chestOpen){
						chestClip.setSequence("open",true);
						chestClip.play();
					}
				}else{
					chestClip.setSequence("empty",true);
				}
			break;
			case GuildMasterAnimType.menu:
				if(AudioController.IsPlaying("guildMasterLockpick")){
					AudioController.Stop("guildMasterLockpick",1.0f);
				}
				guildMasterSWF.setSequence("menu",true);
				menuClip.gotoAndPlay(1);
				AudioController.Play("guildMasterRopeMenu",0.6f,0.4f);
				// After 1.5 seconds a new coroutine is started rather than yielded, so this one
				// ends on its own while the chained one runs.
				yield return new WaitForSeconds(1.5f);
				if(hasChest){
					StartCoroutine(CoPlayGuildMasterAnim(GuildMasterAnimType.working));
				}else{
					StartCoroutine(CoPlayGuildMasterAnim(GuildMasterAnimType.idle));
				}
			break;
			case GuildMasterAnimType.working:
				print("Set working");
				guildMasterSWF.setSequence("working",true);
				print("play working");
				workingClip.gotoAndPlay(1);
				print("play audio");
				// The integer overload of Random.Range excludes its upper bound, so this argument
				// is 0 to 13.
				AudioController.Play("guildMasterLockpick",1.0f,0,Random.Range(0,14)).FadeIn(1.0f);
				if(hasChest){
					print("set chest");
					chestClip.setSequence("closed",true);
					if(chestOpen){
						print("play chest");
						// Unlike idle, an open chest here stays on the closed sequence and jumps
						// to frame 14.
						chestClip.gotoAndPlay(14);
					}
				}
			break;
			case GuildMasterAnimType.potion:
				if(AudioController.IsPlaying("guildMasterLockpick")){
					AudioController.Stop("guildMasterLockpick",1.0f);
				}
				guildMasterSWF.setSequence("potion",true);
				potionClip.gotoAndPlay(1);
				AudioController.Play("bubbles").FadeIn(1.6f);
				potionPart.EnableEmission(true);
			break;
		}
		yield return null;
	}
}
