// Stand-in for 2D Toolkit (tk2d): the text mesh keeps its text; bounds are estimated from the string.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    const float CharWidth = 20f, LineHeight = 40f;

    public string text = "";
    public Color color = new Color(1f, 1f, 1f, 1f);
    public TextAnchor anchor;
    public int SortingOrder;

    public void SetText(string newText) { text = newText; }

    public void Commit() { }

    public Bounds GetEstimatedMeshBoundsForString(string str)
    {
        string[] lines = (str ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
        Vector3 size = new Vector3(longest * CharWidth, lines.Length * LineHeight, 0f);
        return new Bounds(new Vector3(size.x / 2f, -size.y / 2f, 0f), size);
    }
}

public static class Tk2dTextMeshExt
{
    /// <summary>Sets the text, keeping at most maxLines of its lines.</summary>
    public static void SetTextWithMaxLines(this tk2dTextMesh mesh, string text, int maxLines)
    {
        string[] lines = (text ?? "").Split('\n');
        mesh.SetText(lines.Length > maxLines ? string.Join("\n", lines, 0, maxLines) : text);
    }
}
