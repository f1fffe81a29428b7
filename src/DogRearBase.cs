/*
 * Drives the dog's rear. Each Update feeds the Animator the run amount from MoveHead and the fly
 * flag and speed from DogTube, and passes the tube end's flying height to an optional Grounder.
 * OnAnimatorMove then pins the transform to the tube end. Start finds DogTube and MoveHead by tag,
 * so it must run before Update.
 */
using UnityEngine;

namespace Cynevik
{
	[RequireComponent(typeof(Animator))]
	public class DogRearBase : MonoBehaviour
	{
		DogTube dogTube;
		MoveHead moveHead;
		Animator animator;
		Grounder grounder;
		Transform tf;
		GameManager gameManager;

		void Start()
		{
			tf = transform;
			animator = GetComponent<Animator>();
			grounder = GetComponent<Grounder>();

			dogTube = GameObject.FindWithTag("DogTube").GetComponent<DogTube>();
			moveHead = GameObject.FindWithTag("Player").GetComponent<MoveHead>();

			gameManager = GameManager.instance;
		}

		void Update()
		{
			animator.SetFloat(Animations.Dog.Param_Run, moveHead.run);

			float flyHeight = dogTube.tubeEndFlyingHeight;
			// The Grounder is optional, since GetComponent returns null when none is attached.
			if (grounder != null)
				grounder.heightOffset = flyHeight;
			animator.SetBool(Animations.Dog.Param_Fly, ShouldTriggerFlyingAnimation(flyHeight));
			animator.SetFloat(Animations.Dog.Param_Speed, dogTube.speedMultiplier);
		}

		void OnAnimatorMove()
		{
			// Because OnAnimatorMove is implemented, the Animator does not apply root motion
			// itself; the pose comes from the tube end.
			tf.position = dogTube.tubeEndPosition;
			tf.rotation = dogTube.tubeEndRotation;
		}

		public void StartCollision()
		{
			animator.SetTrigger(Animations.Dog.Trigger_Collide);
		}

		public void StartRearKick()
		{
			animator.SetTrigger(Animations.Dog.Trigger_Extend);
		}

		public void PlayExtensionSound()
		{
			gameManager.audioPlayer.DogExtend(0);
		}

		public static bool ShouldTriggerFlyingAnimation(float flyingHeight)
		{
			// For example, a height of 0.6 sets Fly and exactly 0.5 does not.
			return flyingHeight > 0.5f;
		}
	}
}
