// Stand-in for the Unity engine (UnityEngine): gradients, curves and the rendering/purchasing enums the game names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeys != null && colorKeys.Length > 0)
            {
                int i = Span(colorKeys.Length, k => colorKeys[k].time, time, out float f);
                c = Color.Lerp(colorKeys[i].color, colorKeys[Math.Min(i + 1, colorKeys.Length - 1)].color, f);
            }
            if (alphaKeys != null && alphaKeys.Length > 0)
            {
                int i = Span(alphaKeys.Length, k => alphaKeys[k].time, time, out float f);
                c.a = Mathf.Lerp(alphaKeys[i].alpha, alphaKeys[Math.Min(i + 1, alphaKeys.Length - 1)].alpha, f);
            }
            return c;
        }

        // Index of the key at or before t (keys sorted by time) and the fraction towards the next one.
        internal static int Span(int n, Func<int, float> timeOf, float t, out float f)
        {
            f = 0f;
            if (t <= timeOf(0)) return 0;
            for (int i = 0; i < n - 1; i++)
                if (t < timeOf(i + 1))
                {
                    float d = timeOf(i + 1) - timeOf(i);
                    f = d > 0f ? (t - timeOf(i)) / d : 0f;
                    return i;
                }
            return n - 1;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve() { keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            int i = Gradient.Span(keys.Length, k => keys[k].time, time, out float f);
            // Values between keys are blended linearly here; Unity's AnimationCurve interpolates
            // with each key's tangents.
            return Mathf.Lerp(keys[i].value, keys[Math.Min(i + 1, keys.Length - 1)].value, f);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { NotEqual = 6 }
}

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason { PaymentDeclined = 5 }
    /// <summary>
    /// This enum has no members here, unlike the Unity Purchasing enum, which names its failure
    /// reasons.
    /// </summary>
    public enum InitializationFailureReason { }
}
