using UnityEngine;

public class Tweener {

    public enum Type { None, Exponential_EaseOut }

    /// <summary>
    /// Goes from start at time 0 to end at duration: None in a straight line, Exponential_EaseOut
    /// fast at first and settling on end.
    /// </summary>
    public static float Tween(Type type, float time, float start, float end, float duration) {
        float progress = time / duration;
        if (type == Type.Exponential_EaseOut) {
            progress = (progress >= 1) ? 1 : 1 - Mathf.Pow(2, -10 * progress);
        }
        return start + (end - start) * progress;
    }
}
