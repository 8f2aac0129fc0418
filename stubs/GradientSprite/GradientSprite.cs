// Stand-in for the GradientSprite component: a plain holder of its alpha, nothing is drawn.
public class GradientSprite : UnityEngine.MonoBehaviour
{
    public float globalAlpha = 1f;
}
