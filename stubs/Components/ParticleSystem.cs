// Stand-in for UnityEngine's ParticleSystem and its renderer: keeps the playing state and module settings; emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(new Gradient());
        bool playing;

        // Modules are views onto the system, as in Unity: a copy still writes through.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            /// <summary>
            /// In this stub, setting the duration while the system is playing still changes it;
            /// Unity refuses the change and logs an error.
            /// </summary>
            public float duration { get => ps.m_Duration; set => ps.m_Duration = value; }
            public bool playOnAwake { get => ps.m_PlayOnAwake; set => ps.m_PlayOnAwake = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_EmissionEnabled; set => ps.m_EmissionEnabled = value; }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxGradient color { get => ps.m_ColorOverLifetime; set => ps.m_ColorOverLifetime = value; }
        }

        [System.Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] Gradient m_Gradient;
            public MinMaxGradient(Gradient gradient) { m_Gradient = gradient; }
            public Gradient gradient { get => m_Gradient; set => m_Gradient = value; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        /// <summary>
        /// In this stub the value stays true until Pause is called; in Unity a non-looping system
        /// stops by itself once its duration ends and its particles die.
        /// </summary>
        public bool isPlaying => playing;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                ps.playing = true;
        }

        public void Pause(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
                ps.playing = false;
        }

        ParticleSystem[] Systems(bool withChildren) =>
            withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
    }

    public class ParticleSystemRenderer : Renderer { }
}
