/*
 * Measures frame rate and shows it as text. Update counts frames over windows of about a third of
 * a second, keeps the rate in fps2, and writes it, rounded after adding one, to FPSText. The first
 * instance becomes the static instance, and later ones destroy their objects.
 */
using UnityEngine;
using UnityEngine.UI;



    public class bl_FramesPerSeconds : MonoBehaviour
    {
        #region Public members
        [SerializeField] private Text FPSText;
        public float frameCount;
        public float dt;
        public float fps2;
        public bool dontDestroyOnLoad = false;
        public static bl_FramesPerSeconds instance;
        #endregion


        #region Private members
        private float deltaTime;
        private float updateRate = 3f;  // 3 updates per sec.
        #endregion

        #region Unity Methods

        void Awake()
        {
            if(instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(gameObject);
            }
        }

        void Update()
        {
            frameCount++;
            dt += Time.deltaTime;
            if (dt > 1.0 / updateRate)
            {
                fps2 = frameCount / dt;
                frameCount = 0;
                // Subtracting the window instead of zeroing dt carries any overshoot into the next
                // window; for example, dt 0.35 leaves about 0.017.
                dt -= 1.0f / updateRate;
            }

            if (FPSText == null)
            {
                return;
            }
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            float frames = Time.renderedFrameCount / Time.time;
            // For example, fps2 59.6 becomes 60.6 and is shown as 61.
            int fps = Mathf.RoundToInt(fps2 + 1);
            string formattedFPS = string.Format("{0} FPS", fps);
            FPSText.text = formattedFPS.ToUpper();
    }
        #endregion
    }
