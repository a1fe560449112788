// Stand-in for UnityEngine's rendering types (Sprite, Texture2D, Shader, Material, Renderer, SpriteRenderer, LineRenderer, TrailRenderer, Light): the state a script sets, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    // An image asset; a headless run only names it.
    public class Sprite : Object
    {
        Sprite()
        {
        }

        // Sprites are made from a texture's area; headless nothing is cut out.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    // A shader is only named: Find gives one for any name, as no shader is compiled headless.
    public class Shader : Object
    {
        Shader()
        {
        }

        /// <summary>
        /// Unity, by contrast, gives null for a shader name it does not know.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
        }

        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        // What SetFloat last stored under the name, 0 if nothing.
        public float GetFloat(string name)
        {
            float v;
            return floats.TryGetValue(name, out v) ? v : 0f;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool enabledState = true;

        public bool enabled
        {
            get { return enabledState; }
            set { enabledState = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite spriteState;
        [SerializeField] private Color colorState = Color.white;

        public Sprite sprite
        {
            get { return spriteState; }
            set { spriteState = value; }
        }

        public Color color
        {
            get { return colorState; }
            set { colorState = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] positions = new Vector3[0];

        // Growing the count adds points at the origin; shrinking it drops the last ones.
        public int positionCount
        {
            get { return positions.Length; }
            set
            {
                Vector3[] resized = new Vector3[Mathf.Max(0, value)];
                System.Array.Copy(positions, resized, Mathf.Min(positions.Length, resized.Length));
                positions = resized;
            }
        }

        // Sets the first positionCount points from the array.
        public void SetPositions(Vector3[] points)
        {
            System.Array.Copy(points, positions, Mathf.Min(points.Length, positions.Length));
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    public class TrailRenderer : Renderer
    {
        [SerializeField] private bool emittingState = true;

        public bool emitting
        {
            get { return emittingState; }
            set { emittingState = value; }
        }
    }

    public class Light : Behaviour
    {
        [SerializeField] private float intensityState = 1f;
        [SerializeField] private Color colorState = Color.white;

        public float intensity
        {
            get { return intensityState; }
            set { intensityState = value; }
        }

        public Color color
        {
            get { return colorState; }
            set { colorState = value; }
        }
    }
}

namespace UnityEngine.Rendering
{
    // A script imports this namespace and names nothing in it; this keeps the namespace in existence.
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}
