using UnityEngine;

/// <summary>
/// Shows a treasure row's amount from the given count, and sets the name label to a fixed string.
/// </summary>
public class VaultItemController : MonoBehaviour
{
    public tk2dTextMesh treasureNameText;
    public tk2dTextMesh treasureAmountText;
    public tk2dSprite treasureImg;

    public void Setup(TreasureItem item, int amount)
    {
        treasureNameText.SetText("test");
        treasureAmountText.SetText(amount.ToString());
    }
}
