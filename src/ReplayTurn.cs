using System.Collections.Generic;

/// <summary>
/// One turn of a replay: the cards dealt (and any extra black jack deals), then the moves and the
/// equipment used before the next deal.
/// </summary>
public class ReplayTurn
{
    public List<ReplayCardData> cardsDealt { get; set; }
    public List<ReplayCardData> blackJackDeals { get; set; }
    public List<ReplayMoveInput> moveInput { get; set; }
    public List<ReplayEquipmentInput> equipmentInput { get; set; }

    public ReplayTurn()
    {
        cardsDealt = new List<ReplayCardData>();
        blackJackDeals = new List<ReplayCardData>();
        moveInput = new List<ReplayMoveInput>();
        equipmentInput = new List<ReplayEquipmentInput>();
    }
}
