// Stand-in for Unity's UI (UnityEngine.UI.dll), which can't be had here: the parts of Text, Image
// and Button that the game reads and writes; the player prints them in place of drawing them.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;

        public bool IsInteractable() { return interactable; }
    }
}
