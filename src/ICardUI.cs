using System.Collections;

/// <summary>
/// What Card forwards to the component that draws it: CardUI for board cards, CardPlayerUI for the
/// player.
/// </summary>
public interface ICardUI
{
    void MoveCardToLayer(int layer);
    IEnumerator CoToggleHighlight(bool active);
    void ResetHighlight();
    void TogglePreviewHighlight(bool active, string colorType);
    void UpdateCardVisuals();
    void Setup();
}
