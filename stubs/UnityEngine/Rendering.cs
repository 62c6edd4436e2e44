// Stand-in for the engine (not the real UnityEngine): Camera and rendering data kept as plain values (nothing is drawn).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // First live active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.Components)
                    if (c is Camera cam && cam.enabled && cam.gameObject.activeInHierarchy && cam.tag == "MainCamera") return cam;
                return null;
            }
        }

        // Orthographic camera without rotation.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name };
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Takes the size from the PNG header; false when the bytes are not a PNG.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class TrailRenderer : Component
    {
        public Gradient colorGradient;
    }

    public class ParticleSystem : Component { }

    public class Animator : Behaviour
    {
        public float speed = 1;

        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
    }
}
