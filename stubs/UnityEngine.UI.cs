// Stand-in for the Unity engine's UI (UnityEngine.UI), which cannot run here: only the Image fill
// that the game's scripts set.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill = 1;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp(value, 0, 1); }
        }
    }
}
