// Stand-ins for three outside components: UnityEngine.UI.Extensions' TextPic (a Text whose links
// raise onHrefClick), Standard Assets' MotionBlur image effect and the ShadowProjector package.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        public class HrefClickEvent : UnityEvent<string> { }
        public HrefClickEvent onHrefClick = new HrefClickEvent();
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour { }
}

public class ShadowProjector : MonoBehaviour
{
    public float ShadowOpacity = 1;
    public int GlobalShadowResolution = 1;
}
