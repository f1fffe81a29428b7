using System.Collections;
using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// Shows its object by growing it in over showDuration and hides it at once. The object starts
    /// hidden, after every component on it has woken.
    /// </summary>
    public class AnimatedEnabler : MonoBehaviour
    {
        public float showDuration = 0.2f;
        public AnimationCurve showCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

        bool shown;

        void Start()
        {
            if (!shown)
                gameObject.SetActive(false);
        }

        public void EnableObject()
        {
            shown = true;
            gameObject.SetActive(true);
            StartCoroutine(Grow());
        }

        public void DisableObject()
        {
            shown = false;
            StopAllCoroutines();
            gameObject.SetActive(false);
        }

        IEnumerator Grow()
        {
            var tf = transform;
            for (float time = 0; time < showDuration; time += Time.deltaTime)
            {
                var s = showCurve.Evaluate(time / showDuration);
                tf.localScale = new Vector3(s, s, s);
                yield return null;
            }
            tf.localScale = Vector3.one;
        }
    }
}
