/*
 * Scrubs an animator state by hand each frame, setting its normalized time to elapsed unscaled
 * time divided by the clip length. This keeps it playing while Time.timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cynevik
{
    public class ForcePlayAnimation : MonoBehaviour
    {
        const int layer = 0;
        private Animator animator;
        public AnimationClip animation;
        public string stateName;
        float duration;
        bool play = true;

        void Awake()
        {
            animator = GetComponent<Animator>();
            // The clip is expected to be assigned before Awake, since its length is read here.
            duration = animation.length;
        }

        // Use this for initialization
        void Start()
        {
            StartCoroutine(ForcePlay());
        }

        IEnumerator ForcePlay()
        {
            float time = 0;
            while (play)
            {
                // Example: 0.5 s into a 2 s clip plays the state at 0.25. The value keeps rising
                // past 1 after the clip ends.
                float interpolator = time / duration;
                animator.Play(stateName, layer, interpolator);
                yield return null;
                time += Time.unscaledDeltaTime;
            }
        }
    }
}
