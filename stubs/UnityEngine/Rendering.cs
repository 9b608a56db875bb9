// Stand-in for Unity's rendering components (UnityEngine): materials hold their colours by
// property name; nothing is drawn. The camera maps the 1080x1920 screen to the world.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        /// <summary>A property never set reads (0,0,0,0).</summary>
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : new Color(0, 0, 0, 0);
        public void SetColor(string property, Color color) => colors[property] = color;
    }

    public class Renderer : Component
    {
        Material current;
        bool ownCopy;
        public bool enabled { set { } }

        public Material sharedMaterial
        {
            set { current = value; ownCopy = false; }
        }

        /// <summary>The first read gives this renderer its own copy of its shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownCopy && current != null)
                {
                    current = new Material(current);
                    ownCopy = true;
                }
                return current;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class ParticleSystem : Component
    {
        /// <summary>Nothing is drawn here.</summary>
        public void Play() { }
    }

    /// <summary>Orthographic, looking along +z, unrotated, on the 1080x1920 screen.</summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; set; } = 5;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.tag == "MainCamera") return c;
                return null;
            }
        }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 c = transform.position;
            Vector3 origin = new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z);
            return new Ray(origin, new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }
    }
}
