/*
 * Animator state behaviour that watches for the base-layer Collide state to reach normalizedTime
 * 1. It then calls GameManager.DoPostCollision once.
 */
using UnityEngine;

namespace Cynevik
{
    public class DogHeadBehaviour : StateMachineBehaviour
    {
        /// <summary>
        /// The flag is never reset, so this behaviour instance makes the post-collision call only
        /// once.
        /// </summary>
        bool collisionTriggered;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The check compares fullPathHash, so the state must be named Collide in a layer named
            // Base Layer.
            if (!collisionTriggered && stateInfo.fullPathHash == Animations.Dog.State_Collide)
                if (stateInfo.normalizedTime >= 1)
                {
					GameManager.instance.DoPostCollision();
                    collisionTriggered = true;
                }
        }
    }
}
