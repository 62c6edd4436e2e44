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
                    if (c is Camera cam && cam.gameObject.activeInHierarchy && cam.tag == "MainCamera") return cam;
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
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }

    // Nothing is drawn, so the image data is not kept.
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
        public void LoadImage(byte[] data) { }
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
