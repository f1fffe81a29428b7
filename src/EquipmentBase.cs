/*
 * An equippable item. Collecting it records its pose, marks it picked up and tells the
 * GameManager, then tweens it into the head's slot for this object over installAnimationDuration
 * along installAnimationCurve. At the end it parents it to the slot. Activate only calls
 * DoActivate once the install has finished, and returns whether it did.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cynevik
{
    public class EquipmentBase : ItemBase
    {
        private Vector3 initialPos;
        private Quaternion initialRot;
        public float installAnimationDuration;
        public AnimationCurve installAnimationCurve;
        private bool _pickedUp;
        public override bool pickedUp { get { return _pickedUp; } }
        private bool readyToActivate;

        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Only one item can be equipped at a time.
        /// </summary>
        public override bool CanPickUp()
        {
            return gameManager.equippedItem == null;
        }

        protected override void Collect()
        {
            base.Collect();
            Install();
        }

        protected void Install()
        {
            // The starting pose for the install tween.
            initialPos = tf.position;
            initialRot = tf.rotation;

            _pickedUp = true;
            GameManager.instance.NotifyItemEquipped(this);

            StartCoroutine(AnimateInstall());
        }

        public bool Activate()
        {
            if (readyToActivate)
            {
                DoActivate();
            }
            return readyToActivate;
        }

        public virtual void DoActivate()
        {
            
        }

        public virtual void DestroyAfterUse()
        {
            StartCoroutine(DoDestroyAfterUse());
        }

        /// <summary>
        /// Waits for the destroyer's coroutine to end before telling the GameManager.
        /// </summary>
        private IEnumerator DoDestroyAfterUse()
        {
            yield return useDestroyer.StartDestroying();
            gameManager.NotifyItemDestroyed(tf);
        }

        IEnumerator AnimateInstall()
        {
            var headBase = GameObject.FindWithTag("Player").GetComponent<DogHeadBase>();
            var slot = headBase.GetSlotForEquipment(gameObject);
            var time = 0f;
            // Time advances after each yield, so the first frame uses the start pose. A duration
            // of 0 or less skips the tween and snaps straight into the slot.
            while(time < installAnimationDuration)
            {
                var interpolator = time / installAnimationDuration;
                var s = installAnimationCurve.Evaluate(interpolator);
                tf.position = Vector3.Lerp(initialPos, slot.position, s);
                tf.rotation = Quaternion.Slerp(initialRot, slot.rotation, s); 
                yield return null;
                time += Time.deltaTime;
            }
            // Parenting to the slot with an identity local pose removes any gap the curve left at
            // its last step.
            tf.parent = slot;
            tf.localPosition = Vector3.zero;
            tf.localRotation = Quaternion.identity;
            readyToActivate = true;
        }
    }
}
