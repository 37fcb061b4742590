// A plain stand-in for the Unity engine (not the engine): UI Text/Image and TextMeshPro text, as plain storage, and a Button whose press the host runs.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float _fillAmount = 1f;
        public Sprite sprite;
        /// <summary>Clamped to [0,1].</summary>
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>onClick is what a press runs: the host wires it, as a scene's OnClick list does.</summary>
    public class Button : MonoBehaviour
    {
        public System.Action onClick = delegate { };
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}
