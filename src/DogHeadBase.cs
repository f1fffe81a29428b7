/*
 * Controls the dog's head. Each frame it finds the nearest point of interest: the closest item in
 * GameManager's item lists that is not being eaten, or the tube's nearest flying point if that is
 * closer. It slides the look target toward that point and sets the Duck parameter from a smoothed
 * distance curve, blended toward 1 while eating. Eaten food is tracked in a list: StartEating adds
 * it and plays a trigger and sound, and FinishEating removes it, starts the tube extension and
 * raises ItemCollected with the food's tag. Start must run first to cache GameManager, the
 * Animator, LookAtIK and the tagged DogTube.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Cynevik
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(RootMotion.FinalIK.LookAtIK))]
    public class DogHeadBase : MonoBehaviour
    {
        public delegate void CollectedEvent(string itemTag);
        public event CollectedEvent ItemCollected;

        public Transform head;
        public Transform headBone;
        public Transform rootBone;
        public Transform jawBone2;
        public float lookAtDisabledDistance;
        public AnimationCurve lookAtWeight;
        public Transform lookAtTarget;
        public Transform neckBone;
        public Transform propellerHatSlot;

        /// <summary>
        /// List order matters, because the most recently added food (Last) supplies the head-duck
        /// weight while eating.
        /// </summary>
        List<Transform> eatingFood = new List<Transform>();

        GameManager gameManager;
        Animator animator;
        RootMotion.FinalIK.LookAtIK lookAt;
        DogTube dogTube;
        float smoothedLookAtWeight;
        float lookAtWeightVel;

        void Start()
        {
            lookAt = GetComponent<RootMotion.FinalIK.LookAtIK>();
            animator = GetComponent<Animator>();
            gameManager = GameManager.instance;
            dogTube = GameObject.FindWithTag("DogTube").GetComponent<DogTube>();
        }

        void Update()
        {
            TurnHeadTowardsClosestItem();
        }

        void TurnHeadTowardsClosestItem()
        {
            Vector3? nearestPointOfInterest = GetClosestPointOfInterest();
            bool eating = IsEating();

            float dist;
            var lookAtTargetLocalPos = head.InverseTransformPoint(lookAtTarget.position);
            if (nearestPointOfInterest != null)
            {
                var nearestPOILocalPos = head.InverseTransformPoint(nearestPointOfInterest.Value);
                // The blend runs in head-local space. Slerp interpolates both direction and length
                // around the head, moving roughly 10 × deltaTime of the way each frame, for
                // example about 0.17 at 60 fps.
                var moveVec = Vector3.Slerp(lookAtTargetLocalPos, nearestPOILocalPos, 10 * Time.deltaTime);
                var movedPOIPos = head.TransformPoint(moveVec);
                lookAtTarget.position = movedPOIPos;
                dist = (head.position - movedPOIPos).magnitude;
            }
            else
            {
                // With no point of interest, the distance is treated as lookAtDisabledDistance, so
                // the curve is evaluated at 0.
                dist = lookAtDisabledDistance;
            }
            // Maps distance to 0 to 1: 0 at or beyond lookAtDisabledDistance and 1 at the head.
            // For example, a disabled distance of 4 and a distance of 1 give (4 - 1) / 4 = 0.75.
            float lookAtWeightTime = Mathf.Max(lookAtDisabledDistance - dist, 0) / lookAtDisabledDistance;
            float currWeight = lookAtWeight.Evaluate(lookAtWeightTime);
            // SmoothDamp with a 0.5-second smooth time keeps the weight from jumping when the
            // nearest point changes; lookAtWeightVel carries its velocity between frames.
            smoothedLookAtWeight = Mathf.SmoothDamp(smoothedLookAtWeight, currWeight, ref lookAtWeightVel, 0.5f);
            float weight;
            if (eating)
                weight = Mathf.Lerp(1, smoothedLookAtWeight, GetItemHeadDuckWeight(eatingFood.Last()));
            else
                weight = smoothedLookAtWeight;
            // The IK weight is held at 0, so LookAtIK does not rotate bones; the computed weight
            // reaches only the Duck animator parameter.
            lookAt.solver.IKPositionWeight = 0;
            lookAt.solver.target = lookAtTarget;
            animator.SetFloat(Animations.Dog.Param_Duck, weight);
        }

        float GetItemHeadDuckWeight(Transform item)
        {
            // A null item, which includes a destroyed Transform under Unity's equality check,
            // returns 1, so the smoothed weight is used unchanged.
            if (item == null)
                return 1;

            if (item.CompareTag("Donut"))
            {
                var donut = item.GetComponent<EatDonut>();
                return donut.headDuck;
            }
            if (item.CompareTag("IceCream"))
            {
                var iceCream = item.GetComponent<EatIceCream>();
                return iceCream.headDuck;
            }

            return 1;
        }

        Vector3? GetClosestPointOfInterest()
        {
            var pos = head.position;
            float minDist = float.MaxValue;
            Transform nearestItem = null;

            // Distances are compared squared to avoid square roots; food being eaten is left out
            // of the candidates.
            foreach (var items in gameManager.items)
            {
                foreach (var itemTf in items)
                {
                    if (eatingFood.Contains(itemTf))
                        continue;

                    var dist = (pos - itemTf.position).sqrMagnitude;
                    if (dist < minDist)
                    {
                        minDist = dist;
                        nearestItem = itemTf;
                    }
                }
            }

            Vector3? point = null;
            if (nearestItem != null)
                point = nearestItem.position;

            var tubePoint = dogTube.nearestFlyingPoint;
            if (tubePoint != null)
            {
                // The tube point wins if there is no item or if it is strictly closer; ties keep
                // the item.
                if (point == null || (pos - tubePoint.Value).sqrMagnitude < (pos - point.Value).sqrMagnitude)
                    point = tubePoint;
            }

            return point;
        }

        public void StartEating(Transform food)
        {
            // Any tag is added to the list, but only Donut and IceCream get a trigger and a sound.
            // Duplicate adds are kept.
            eatingFood.Add(food);

            if (food.CompareTag("Donut"))
            {
                animator.SetTrigger(Animations.Dog.Trigger_EatDonut);
                gameManager.audioPlayer.ChewDonut();
            }
            else if (food.CompareTag("IceCream"))
            {
                animator.SetTrigger(Animations.Dog.Trigger_EatIceCream);
                gameManager.audioPlayer.LickIceCream();
            }
        }

        public bool IsEating()
        {
            return eatingFood.Count > 0;
        }

        public bool IsEatingFood(Transform food)
        {
            return eatingFood.Contains(food);
        }

        public void FinishEating(Transform food)
        {
            // Remove takes out one occurrence only. The extension still starts even when the food
            // was not in the list.
            eatingFood.Remove(food);
            StartDogExtension(food.GetComponent<FoodBase>());
        }

        public void StartDogExtension(FoodBase food)
        {
			// The flag is only read here, and every extension uses the fixed length of 50 whatever
			// the food.
			if (!food.startedDogExtension)
			{
				int length = 50; // fixed length
				dogTube.StartExtendAnimation(length);
                if (ItemCollected != null)
                    ItemCollected(food.tag);
            }
        }

        public void StartCollision()
        {
            animator.SetTrigger(Animations.Dog.Trigger_Collide);
            gameManager.audioPlayer.DogCollision();
        }

        public Transform GetSlotForEquipment(GameObject obj)
        {
            if (obj.CompareTag("PropellerHat"))
                return propellerHatSlot;

            // Only PropellerHat has a slot; any other object throws ArgumentException.
            throw new ArgumentException("no slot for given object");
        }

        /// <summary>
        /// tubeDeltaPosY reads the animator parameter back, and height is the root bone's local z.
        /// </summary>
        public float tubeDeltaPosY { get { return animator.GetFloat(Animations.Dog.Param_TubeDeltaPosY); } }
        public float height { get { return rootBone.localPosition.z; } }
    }
}
