/*
 * Shows the tube's length as "<n> meters" text and pulses the text's scale while the tube extends.
 * Start subscribes to DogTube.Extended, and each event starts an OscillateScale coroutine for the
 * given duration.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Cynevik
{
    [RequireComponent(typeof(Text))]
    public class LengthCounterBase : MonoBehaviour
    {
        public float textOscillationVelocity;

        private Text counter;
        private Transform counterTf;

        private DogTube tube;

        private bool finalUpdate;

        private float stopAngle = -1f;

        void Start()
        {
            counter = GetComponent<Text>();
            tube = GameObject.FindWithTag("DogTube").GetComponent<DogTube>();
            tube.Extended += delegate (float duration)
            {
                StartCoroutine(OscillateScale(duration));
            };

            counterTf = counter.transform;
        }

        void Update()
        {
            // Writes the text once more on the first frame after extending stops, so it shows the
            // final length.
            if (!tube.extending && finalUpdate)
            {
                UpdateCounter();
                finalUpdate = false;
            }

            if (tube.extending)
            {
                UpdateCounter();
                finalUpdate = true;
            }
        }

        private void UpdateCounter()
        {
            // "F" formats as fixed-point with the culture's default number of decimals, so 3.5
            // reads "3.50 meters" when that default is two.
            counter.text = tube.dogLengthMeters.ToString("F") + " meters";
        }

        IEnumerator OscillateScale(float duration)
        {
            float time = 0f;

            while (time < duration)
            {
                float angle = Time.time * textOscillationVelocity;
                float sine = Mathf.Sin(angle);
                // The scale swings between 0.95 and 1.05. Its phase comes from Time.time, so a
                // pulse does not necessarily start at 1.
                float scale = 1f + 0.05f * sine;
                counterTf.localScale = new Vector3(scale, scale, scale);
                yield return null;
                time += Time.deltaTime;
            }
        }
    }
}
