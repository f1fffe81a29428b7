/*
 * Animator state behaviour that hides the announcer image while its state plays. On exit it shows
 * the image again and picks a random AnimationIndex for the next announcement. It finds the
 * Announcer by its tag in OnEnable.
 */
using UnityEngine;

namespace Cynevik
{
	public class AnnouncerBehaviour : StateMachineBehaviour
	{
        public const int ANIMATION_COUNT = 1;

		Announcer announcer;

		void OnEnable()
		{
			announcer = GameObject.FindWithTag("Announcer").GetComponent<Announcer>();
		}

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			announcer.SetVisible(false);
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			animator.SetInteger(Animations.Announcer.Param_AnimationIndex, GetRandomAnimationIndex());
			announcer.SetVisible(true);
		}

		int GetRandomAnimationIndex()
		{
			// The int overload of Random.Range excludes its upper bound, so with ANIMATION_COUNT 1
			// this always returns 0.
			return Random.Range(0, ANIMATION_COUNT);
		}
    }
}
