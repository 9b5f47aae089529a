/// <summary>
/// One row of the daily board as the server sends it. replayID is "empty" when the run has no
/// replay.
/// </summary>
public class DailyHighscore
{
    public int rank { get; set; }
    public string userID { get; set; }
    public string username { get; set; }
    public int dailyScore { get; set; }
    public int dailyChest { get; set; }
    public string replayID { get; set; }
}
