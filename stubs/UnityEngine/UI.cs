// A stand-in for Unity's UI: the members of Image, Slider and Button that the game's scripts call.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Slider : Component
    {
        [SerializeField] private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class Button : Component
    {
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                m_Interactable = value;
                Engine.Print(gameObject.name, $"interactable {value}");
            }
        }
    }
}
