// Stand-in for the Unity engine's UI (UnityEngine.UI): only the Image fill the scripts set.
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
