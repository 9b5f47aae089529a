/*
 * Counts down the unlock time of the first chest in ChestDataManager. StartChestTimer saves an end
 * time of now plus the stored "unlockTimer" seconds, doubles that stored value with a cap of 3600,
 * then starts CoUpdateChestTime. The coroutine reparses the saved end time every 0.5 s and shows
 * the time left. Once the time has passed, it clears the text, stops, unlocks the chest and plays
 * the idle animation with a chest.
 */
using UnityEngine;
using System.Collections;

public class GuildMasterTimeController : MonoBehaviour {

	public GuildMasterChestController guildMasterChestController;

	public bool canUpdateTimer;
public IEnumerator CoUpdateChestTime(){
		while(canUpdateTimer){
			
			
			//Set
			System.DateTime endTime = System.DateTime.Parse(ChestDataManager.Instance.chests.chest[0].currentUnlock[0].time);
			
			System.TimeSpan timeLeft = endTime - UnbiasedTime.Instance.Now();
			
			// Only the minute and second parts are shown, zero-padded, and minutes are left out
			// when there are none.
			int sec = timeLeft.Seconds;
			int min = timeLeft.Minutes;
						
			string minut = min.ToString();
			string secon = sec.ToString();
			
			if(sec < 10){
				secon = "0" + sec;
			}
			if(min < 10){
				minut = "0" + min;
			}
			
			if(min <= 0){
				guildMasterChestController.chestUnlockTimeText.SetText(secon + "s");
			}
			else{
				guildMasterChestController.chestUnlockTimeText.SetText(minut + "m " + secon + "s");
			}
			
			// The expiry check runs after the text update and also ends the loop by clearing
			// canUpdateTimer.
			if(endTime < UnbiasedTime.Instance.Now()){
				guildMasterChestController.chestUnlockTimeText.SetText(string.Empty);
				canUpdateTimer = false;
				guildMasterChestController.UnlockCurrentChest();
				
				GuildMasterAnimationController anim = guildMasterChestController.guildMasterController.guildMasterAnimationController;
				anim.hasChest = true;
				anim.chestOpen = false;
				anim.StartCoroutine(anim.CoPlayGuildMasterAnim(GuildMasterAnimationController.GuildMasterAnimType.idle));
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public void StartChestTimer(){
		
		//Get End Time
		System.DateTime now = UnbiasedTime.Instance.Now().AddSeconds(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("unlockTimer"));
		// Each start doubles the next wait: a stored 60 sets this end time to now + 60 s and
		// stores 120. A value of 2400 becomes 4800, which is capped to 3600.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("unlockTimer", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("unlockTimer") * 2);
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("unlockTimer") >= 3600){
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("unlockTimer", 3600);
		}
		
		//Save
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		// The sortable "s" format is what CoUpdateChestTime parses back with DateTime.Parse.
		ChestDataManager.Instance.chests.chest[0].currentUnlock[0].time = now.ToString("s");
		ChestDataManager.Instance.Save();
		
		canUpdateTimer = true;
		StartCoroutine(CoUpdateChestTime());
	}

}
