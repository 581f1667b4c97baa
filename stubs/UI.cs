// Stand-in for the Unity engine's UI text (not Unity itself): it keeps the text it is given; nothing
// is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }
}
