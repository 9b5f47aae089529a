using UnityEngine;

/// <summary>
/// The ShadowOil reward card shown in the vault; it has the parts of a VaultCard.
/// </summary>
public class ShadowOilVaultCard : MonoBehaviour
{
    public tk2dTextMesh text;
    public tk2dSprite sprite;
    public tk2dSprite card;
    public tk2dSprite icon;
    public tk2dSprite numberBg;

    public void MoveToLayer(int layer)
    {
        text.SortingOrder = layer + 3;
        card.SortingOrder = layer;
        sprite.SortingOrder = layer + 1;
        numberBg.SortingOrder = layer + 2;
        icon.SortingOrder = layer + 1;
    }
}
