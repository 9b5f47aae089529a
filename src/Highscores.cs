/*
 * Wraps the list of Score rows that HighscoreTable stores as JSON.
 */
using System.Collections.Generic;

public class Highscores
{
    public List<Score> scores { get; set; }
}
