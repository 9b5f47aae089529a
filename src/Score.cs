/// <summary>
/// One row of the local highscore table. equipmentCardsUsed holds three comma-separated entries,
/// each an equipment ID or "empty".
/// </summary>
public class Score
{
    public Score()
    {
    }

    public Score(int score, int chest, string equipmentCardsUsed)
    {
        this.score = score;
        this.chest = chest;
        this.equipmentCardsUsed = equipmentCardsUsed;
    }

    public int score { get; set; }
    public int chest { get; set; }
    public string equipmentCardsUsed { get; set; }
}
