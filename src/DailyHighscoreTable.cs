using System.Collections.Generic;

/// <summary>
/// The daily board, read from the server's JSON.
/// </summary>
public class DailyHighscoreTable
{
    public List<DailyHighscore> dailyHighscores { get; set; }
}
