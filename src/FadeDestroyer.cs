/*
 * After delay seconds, fades the alpha of the first child renderer's material by 1 - curve(t) over
 * duration. It then destroys the object, or stops early if the destroy state becomes Aborted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cynevik
{
    public class FadeDestroyer : Destroyer
    {
        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
        private Renderer renderer;
        public void Start()
        {
            renderer = GetComponentInChildren<Renderer>();
        }

        protected override Coroutine DoStartDestroying()
        {
            return StartCoroutine(FadeDestroy());
        }

        IEnumerator FadeDestroy()
        {
            // The abort check runs only during the fade; an abort during this wait is seen on the
            // first fade frame.
            yield return new WaitForSeconds(delay);
            float time = 0;
            while (time < duration)
            {
                if (state == State.Aborted)
                {
                    yield break;
                }
                float interpolator = time / duration;
                // Reading renderer.material gives this renderer its own material instance, so
                // other objects are not faded.
                var color = renderer.material.color;
                color.a = 1 - curve.Evaluate(interpolator);
                renderer.material.color = color;
                yield return null;
                time += Time.deltaTime;
            }
            Destroy(gameObject);
        }
    }
}
