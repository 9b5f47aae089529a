// Stand-in for 2D Toolkit (tk2d): sprites, sprite collections and the sprite animator; no drawing.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { MiddleCenter }

    public Color color = new Color(1f, 1f, 1f, 1f);
    public Vector3 scale = new Vector3(1f, 1f, 1f);
    public int SortingOrder;
    [SerializeField] tk2dSpriteCollectionData collection;
    [SerializeField] string spriteName;

    /// <summary>The name of the sprite shown (what SetSprite set last).</summary>
    public string SpriteName { get { return spriteName; } }

    /// <summary>
    /// Any name is accepted and only stored. tk2d looks the name up in the sprite collection.
    /// </summary>
    public void SetSprite(string name) { spriteName = name; }

    public void SetSprite(tk2dSpriteCollectionData newCollection, string name)
    {
        collection = newCollection;
        spriteName = name;
    }

    /// <summary>
    /// The size, region and anchor are ignored, and no sprite collection is built from the texture
    /// as tk2d does.
    /// </summary>
    public static GameObject CreateFromTexture<T>(Texture texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor) where T : tk2dBaseSprite
    {
        GameObject go = new GameObject(texture.name);
        go.AddComponent<T>().SetSprite(texture.name);
        return go;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
    public Anchor anchor;
    [SerializeField] Vector4 border;

    public void SetBorder(float left, float bottom, float right, float top) { border = new Vector4(left, bottom, right, top); }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
}

public class tk2dSpriteCollectionData : MonoBehaviour { }

public class tk2dSpriteCollectionSize
{
    public static tk2dSpriteCollectionSize ForTk2dCamera() { return new tk2dSpriteCollectionSize(); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    /// <summary>The clip and frame last asked for.</summary>
    public string ClipName { get; private set; }
    public int Frame { get; private set; }

    public void Play(string clipName) { ClipName = clipName; Frame = 0; }

    public void PlayFromFrame(int frame) { Frame = frame; }
}
