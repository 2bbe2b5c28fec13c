// Stand-in for UnityEngine's AnimationCurve and Keyframe: keys with tangents, Hermite evaluation, smoothed tangents.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys = new Keyframe[0];

        // A copy each way; keys are kept in time order.
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set => m_Keys = value.OrderBy(k => k.time).ToArray();
        }

        // Before the first key and after the last the curve holds their values (Unity's default clamp).
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0)
                return 0f;
            if (time <= m_Keys[0].time)
                return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time)
                return m_Keys[n - 1].value;
            int i = 0;
            while (time >= m_Keys[i + 1].time)
                i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            // An infinite tangent makes the segment a step.
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
                return a.value;
            float dx = b.time - a.time, t = (time - a.time) / dx, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dx
                + (t3 - t2) * b.inTangent * dx + (3f * t2 - 2f * t3) * b.value;
        }

        // Sets both tangents of a key from the slopes to its neighbours: their mean at weight 0, a weight
        // towards 1 or -1 leans on the left or right slope. An end key takes the slope to its one neighbour.
        public void SmoothTangents(int index, float weight)
        {
            int n = m_Keys.Length;
            if (n < 2)
                return;
            float m;
            if (index == 0)
                m = Slope(m_Keys[0], m_Keys[1]);
            else if (index == n - 1)
                m = Slope(m_Keys[n - 2], m_Keys[n - 1]);
            else
                m = (1f + weight) * 0.5f * Slope(m_Keys[index - 1], m_Keys[index])
                    + (1f - weight) * 0.5f * Slope(m_Keys[index], m_Keys[index + 1]);
            m_Keys[index].inTangent = m;
            m_Keys[index].outTangent = m;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dx = b.time - a.time;
            return dx == 0f ? 0f : (b.value - a.value) / dx;
        }
    }
}
