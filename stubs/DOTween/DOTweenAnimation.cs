// Stand-in for DOTween (DG.Tweening): DOTweenAnimation keeps whether its tween plays and where it stands
// (elapsed seconds); it has no target property to animate.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public int loops = 1;          // -1: loops forever
        public bool autoPlay = true;
        public bool isPlaying;
        public float position;         // elapsed time of the tween

        void Start() { if (autoPlay) isPlaying = true; }

        void Update()
        {
            if (!isPlaying) return;
            position += Time.deltaTime;
            if (loops >= 0 && position >= duration * loops) { position = duration * loops; isPlaying = false; }
        }

        public void DOPause() { isPlaying = false; }
        // As in DOTween: back to the start, and paused.
        public void DORewind() { position = 0f; isPlaying = false; }
    }
}
