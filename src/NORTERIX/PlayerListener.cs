/*
 * Keeps a slider and an AudioSource in step both ways. Update writes playback progress into the
 * slider, and the pointer handlers write the slider back into the clip's time. The shared drag
 * flag keeps Update from overwriting the slider during a drag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORTERIX
{
    public class PlayerListener : MonoBehaviour
    {
        private AudioSource source;
        public Slider processBar;
        /// <summary>
        /// Set on pointer down and cleared on pointer up.
        /// </summary>
        bool isDrag = false;
        // Use this for initialization
        void Start()
        {
            source = this.GetComponent<AudioSource>();
        }

        // Update is called once per frame
        void Update()
        {
            if (source.clip == null)
                return;
            if (!isDrag)
            {
                if (source.isPlaying)
                {
                    // For example, a time of 30 s in a 120 s clip gives 0.25.
                    processBar.value = source.time / source.clip.length;
                }
                // This also runs while paused. For example, 119.6 s of 120 leaves 0.4, so it
                // fires, and the reset keeps it from firing again.
                if (source.clip.length - source.time < 0.5f)
                {
                    source.time = 0;
                    ReturnToZero();
                    source.Pause();
                }
            }
        }

        public void ReturnToZero()
        {
            // Fetched here in case this is called before Start.
            if (source == null)
            {
                source = GetComponent<AudioSource>();
            }
            source.time = 0;
            processBar.value = 0;
            UISystem.Instance.cityPanel.FinishAudio();
        }

        public void OnPointerDown()
        {
            isDrag = true;
            if (source == null)
            {
                source = GetComponent<AudioSource>();
            }
            source.Pause();
        }

        public void OnPointerUp()
        {
            isDrag = false;
            if (source == null)
            {
                source = GetComponent<AudioSource>();
            }
            // Maps the fraction back to seconds: 0.25 × 120 = 30 s.
            source.time = processBar.value * source.clip.length;
            source.Play();
            UISystem.Instance.cityPanel.StopDrag(true);
        }
    }
}
