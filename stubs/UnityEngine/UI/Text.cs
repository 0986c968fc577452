// Plain stand-in for the Unity engine, so that the game's scripts can run here.
namespace UnityEngine.UI
{
    /// <summary>A UI text.</summary>
    public class Text : MonoBehaviour
    {
        [SerializeField] string _text = "";

        public string text { get { return _text; } set { _text = value; } }
    }
}
