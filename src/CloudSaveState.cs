/// <summary>
/// Data holder for a cloud save: a few scalar progress values plus several data sets carried as
/// already-serialized JSON strings, such as chestDataJSON.
/// </summary>
public class CloudSaveState
{
	public string date { get; set; }
	public int progress { get; set; }
	public string version { get; set; }
	public int totalWins { get; set; }
	public bool tutorialDone { get; set; }
	public string heistsComplete { get; set; }
	public int unlockTimer { get; set; }
	public string heistDataJSON{ get; set; }
	public string equipmentDataJSON{ get; set; }
	public string thiefDataJSON{ get; set; }
	public string chestDataJSON{ get; set; }
	public string stolenGoodsDataJSON{ get; set; }
	public string stolenGoodsCollectionJSON{ get; set; }
}
