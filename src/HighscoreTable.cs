/// <summary>
/// Local highscores of one mode and heist, stored as JSON under "highscoreTable" + mode + heist ID.
/// </summary>
public class HighscoreTable
{
    public Highscores highscores { get; set; }
}
