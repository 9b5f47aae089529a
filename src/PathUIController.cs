/*
 * Draws the selection path as a Vectrosity line from the player's slot through each selected
 * card's slot. CreatePathHighlight builds the line and sets pathCreated. CoUpdatePathHighlight
 * then adds or drops its last point, and ResetPath destroys the line once only the player's point
 * is left. Each redraw takes a sort order 5 above the newest from LayerManager, so the line draws
 * above every card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

public class PathUIController : MonoBehaviour
{
	public Texture2D lineTex;
	public Texture2D frontTex;
	public Texture2D backTex;

	public VectorLine path;
	public bool pathCreated;

	// Use this for initialization
	void Start()
	{
	}

    /// <summary>
    /// Only "red" gives (140,157,248,50); "green", "yellow" and any other text give white at alpha
    /// 50.
    /// </summary>
    Color32 GetColorForColorType(string pathColor)
    {
        Color32 red = new Color32(140, 157, 248, 50);
        Color32 green = new Color32(255, 255, 255, 50);
        Color32 returnValue = green;

        if (pathColor == "green")
        {
            returnValue = green;
        }
        else if (pathColor == "yellow")
        {
            returnValue = green;
        }
        else if (pathColor == "red")
        {
            returnValue = red;
        }

        return returnValue;
    }

    //CREATE PATH FROM PLAYER THROUGH SELECTED CARDS
    public void CreatePathHighlight(string pathColor)
    {
        // Set first so that ResetPath, UpdatePathOrder and LayerManager know a line exists.
        pathCreated = true;

        var pathPoints = new List<Vector2>();

        // The first point is the player's slot; the selected cards follow in selection order.
        pathPoints.Add(GameController.Instance.slots[GameController.Instance.cardPlayer.x, GameController.Instance.cardPlayer.y].transform.position);

        for (int i = 0; i < GameController.Instance.selectedCards.Count; i++)
        {
            int x = GameController.Instance.selectedCards[i].x;
            int y = GameController.Instance.selectedCards[i].y;

            pathPoints.Add(GameController.Instance.slots[x, y].transform.position);
        }

        path = new VectorLine("path", pathPoints, 40f, LineType.Continuous, Joins.Weld);

        path.smoothColor = true;
        path.color = GetColorForColorType(pathColor);
        path.endCap = "Arrow";
        path.Draw();

        VectorLine.canvas.renderMode = RenderMode.WorldSpace;
        // Takes a fresh order and adds 5, so the line sits above the card most recently raised.
        VectorLine.canvas.sortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 5;
    }

    /// <summary>
    /// Only changes the canvas order while a path exists.
    /// </summary>
    public void UpdatePathOrder(int layer)
    {
        if(pathCreated)
        {
            VectorLine.canvas.sortingOrder = layer;
        }
    }

    //UPATE PATH WITH NEW CARD
    public IEnumerator CoUpdatePathHighlight(string pathColor, bool pathSectionAdded)
    {
        bool canDraw = true;

        // Needs a line from CreatePathHighlight; only the newest selected card is appended, after
        // the player's point is added back if the list is empty.
        if (pathSectionAdded)
        {
            if (path.points2.Count == 0)
            {
                path.points2.Add(GameController.Instance.slots[GameController.Instance.cardPlayer.x, GameController.Instance.cardPlayer.y].transform.position);
            }

            int x = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1].x;
            int y = GameController.Instance.selectedCards[GameController.Instance.selectedCards.Count - 1].y;

            path.points2.Add(GameController.Instance.slots[x, y].transform.position);

            path.color = GetColorForColorType(pathColor);
        }
        else //REMOVE PATH
        {
            path.color = GetColorForColorType(pathColor);

            // Drops the last point but never the player's point.
            if (path.points2.Count > 1)
            {
                path.points2.Remove(path.points2[path.points2.Count - 1]);
            }

            // Once only the player's point remains, the line is destroyed and not drawn. For
            // example, [player, A] minus A leaves [player], which resets.
            if(path.points2.Count == 1)
            {
                canDraw = false;
                ResetPath();
            }
        }

        if(canDraw)
        {
            path.Draw();
            // Same ordering as in CreatePathHighlight, so a redrawn line stays above the newest
            // card.
            VectorLine.canvas.sortingOrder = GameController.Instance.layerManager.GetNextHighestSortLayer() + 5;
        }
 
        // The work is done before the coroutine's first yield, so it ends after one frame.
        yield return null;
    }

    public void ResetPath()
    {
        // The flag guard means repeated calls, or calls before any path exists, do nothing.
        if (pathCreated)
        {
            VectorLine.Destroy(ref path);
            pathCreated = false;
        }
    }
}
