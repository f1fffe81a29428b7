/*
 * While its food is being eaten, moves the donut from where it was collected into the dog's jaw.
 * Two animator floats drive this: one blends between the collected pose and the jaw pose, the
 * other sets the offset along the jaw. The pose at collection is captured through
 * FoodBase.collected.
 */
using UnityEngine;

namespace Cynevik
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(FoodBase))]
    public class EatDonut : MonoBehaviour
    {
        private Animator animator;
        private DogHeadBase headBase;
        private FoodBase foodBase;
        private Transform tf, jaw;
        private Vector3 initialPos, animPos;
        private Quaternion initialRot, animRot;

        void Awake()
        {
            animator = GetComponent<Animator>();
            foodBase = GetComponent<FoodBase>();
            // Expects an object tagged Player that carries a DogHeadBase when this is created.
            headBase = GameObject.FindWithTag("Player").GetComponent<DogHeadBase>();
            tf = transform;
        }

        // Use this for initialization
        void Start()
        {
            // Unsubscribed in OnDestroy.
            foodBase.collected += SetInitialTransform;
            jaw = headBase.jawBone2;
        }

        private void SetInitialTransform()
        {
            initialPos = tf.position;
            initialRot = tf.rotation;
        }

        private void OnDestroy()
        {
            foodBase.collected -= SetInitialTransform;
        }

        void LateUpdate()
        {
            if (foodBase.beingEaten)
            {
                animPos += animator.deltaPosition;
                animRot *= animator.deltaRotation;

                var inMouthOffset = animator.GetFloat(Animations.Donut.Param_InMouthOffset);
                // The offset runs along the jaw's local x axis.
                var worldOffset = jaw.position + jaw.TransformDirection(inMouthOffset, 0, 0);
                var worldRotation = jaw.rotation * Quaternion.AngleAxis(-90, Vector3.forward);
                var inMouth = animator.GetFloat(Animations.Donut.Param_InMouth);
                // InMouth 0 keeps the collected pose, 1 places the donut fully at the jaw point,
                // and values in between blend.
                var position = Vector3.Lerp(initialPos, worldOffset, inMouth);
                var rotation = Quaternion.Slerp(initialRot, worldRotation, inMouth);

                tf.position = position;
                tf.rotation = rotation;
            }
        }

        public float headDuck { get { return animator.GetFloat(Animations.Donut.Param_HeadDuck); } }
    }
}
