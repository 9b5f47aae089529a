/*
 * Represents one leaderboard row. Display fills the rank, score, chest and name texts, and
 * MoveToLayer draws the row's parts one order above the background. DisplayAvatar builds a 150 by
 * 150 sprite from a player texture under playerIcon. TrophyController sets these text fields
 * directly.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class TrophyItemController : MonoBehaviour
{
    public tk2dSlicedSprite bg;
    public tk2dTextMesh rankText;
    public tk2dTextMesh scoreText;
    public tk2dSprite scoreIcon;
    public tk2dSprite chestIcon;
    public tk2dSlicedSprite playerIcon;
    public tk2dTextMesh chestText;
    public tk2dTextMesh playerText;
    public tk2dSprite[] equipmentIcons;
    public tk2dSprite divider;

    public void Display(int rank, int score, int chest, string playername)
    {
        rankText.SetText(rank.ToString() + ".");
        scoreText.SetText(score.ToString());
        chestText.SetText(chest.ToString());
        playerText.SetText(playername.ToString());
    }

    public void MoveToLayer(int layer)
    {
        bg.SortingOrder = layer;
        // Everything except the background moves to layer + 1 so it draws over bg; equipmentIcons
        // and divider are left as they are.
        rankText.SortingOrder = layer + 1;
        scoreText.SortingOrder = layer + 1;
        scoreIcon.SortingOrder = layer + 1;
        chestIcon.SortingOrder = layer + 1;
        chestText.SortingOrder = layer + 1;
        playerText.SortingOrder = layer + 1;
    }

    public void DisplayAvatar(Texture2D avatar)
    {
        if (avatar != null)
        {
            // The sprite is made from the whole texture with its origin at (0,0), then re-anchored
            // to its middle and resized, so any texture size shows as 150 by 150 centered on
            // playerIcon.
            GameObject avatarSprite = tk2dSprite.CreateFromTexture<tk2dSlicedSprite>(avatar, tk2dSpriteCollectionSize.ForTk2dCamera(), new Rect(0, 0, avatar.width, avatar.height), new Vector2(0, 0));
            avatarSprite.transform.parent = playerIcon.transform;
            avatarSprite.transform.localScale = new Vector3(1, 1, 1);
            avatarSprite.transform.localPosition = new Vector3(0, 0, 0);
            tk2dSlicedSprite avatarScript = avatarSprite.GetComponent<tk2dSlicedSprite>();
            avatarScript.anchor = tk2dBaseSprite.Anchor.MiddleCenter;
            // The avatar uses a fixed order of 60 and does not follow MoveToLayer.
            avatarScript.SortingOrder = 60;
            avatarScript.SetBorder(0, 0, 0, 0);
            avatarScript.dimensions = new Vector2(150, 150);
        }
    }
}
