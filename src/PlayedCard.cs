/// <summary>
/// Pairs a card ID with its x and y position.
/// </summary>
public class PlayedCard
{
    public int x;
    public int y;
    public int ID;

    public PlayedCard(int xPos, int yPos, int id)
    {
        x = xPos;
        y = yPos;
        ID = id;
    }
}
