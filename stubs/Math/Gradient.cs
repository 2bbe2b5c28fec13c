// Stand-in for UnityEngine's Gradient (not the game's global UI effect of that name): colour and alpha keys, blended.
using System;
using System.Linq;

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
        // A new gradient is opaque white, as in Unity.
        GradientColorKey[] m_Color = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_Alpha = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // A copy each way; keys are kept in time order.
        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_Color.Clone();
            set => m_Color = value.OrderBy(k => k.time).ToArray();
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_Alpha.Clone();
            set => m_Alpha = value.OrderBy(k => k.time).ToArray();
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Linear blend between the keys around time; the end keys hold outside them.
        public Color Evaluate(float time)
        {
            var (i, j, t) = Segment(m_Color.Length, k => m_Color[k].time, time);
            Color c = Color.Lerp(m_Color[i].color, m_Color[j].color, t);
            var (p, q, s) = Segment(m_Alpha.Length, k => m_Alpha[k].time, time);
            c.a = Mathf.Lerp(m_Alpha[p].alpha, m_Alpha[q].alpha, s);
            return c;
        }

        static (int, int, float) Segment(int n, Func<int, float> timeAt, float time)
        {
            if (time <= timeAt(0))
                return (0, 0, 0f);
            for (int k = 1; k < n; k++)
            {
                float t0 = timeAt(k - 1), t1 = timeAt(k);
                if (time <= t1)
                    return (k - 1, k, t1 > t0 ? (time - t0) / (t1 - t0) : 1f);
            }
            return (n - 1, n - 1, 0f);
        }
    }
}
