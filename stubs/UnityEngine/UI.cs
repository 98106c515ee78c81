// Stand-in for the Unity engine: the UI components the scripts read and write, as plain state.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1f;
        public Sprite sprite;
    }

    public class Button : MonoBehaviour { public bool interactable = true; }

    public class Toggle : MonoBehaviour { public bool isOn; }

    public class InputField : MonoBehaviour { public string text = ""; }

    /// <summary>The value is clamped to minValue..maxValue.</summary>
    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1f;
        float current;
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
