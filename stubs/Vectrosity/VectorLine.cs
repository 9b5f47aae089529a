// Stand-in for Vectrosity: a VectorLine keeps its points and look; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous }

    public enum Joins { Weld }

    public enum EndCap { Both }

    public class VectorLine
    {
        static Canvas sharedCanvas;

        public string name;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public bool smoothColor;
        public string endCap;
        public List<Vector2> points2 { get; private set; }

        public VectorLine(string name, List<Vector2> points, float width, LineType lineType, Joins joins)
        {
            this.name = name; points2 = points; lineWidth = width; this.lineType = lineType; this.joins = joins;
        }

        public static Canvas canvas
        {
            get
            {
                if (sharedCanvas == null) sharedCanvas = new GameObject("VectorCanvas").AddComponent<Canvas>();
                return sharedCanvas;
            }
        }

        public static void Destroy(ref VectorLine line) { line = null; }

        /// <summary>
        /// This stub records nothing. Vectrosity registers the cap textures under the given name.
        /// </summary>
        public static void SetEndCap(string name, EndCap capType, params Texture2D[] textures) { }

        public void Draw() { }
    }
}
