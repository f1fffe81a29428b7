/*
 * Precomputes Animator hash IDs once in static readonly fields, so callers pass ints to
 * SetTrigger, SetFloat and similar calls instead of hashing strings on every call. The fields are
 * grouped in nested classes by the object they animate. State hashes are built from the full path
 * with the "Base Layer." prefix, so they match AnimatorStateInfo.fullPathHash, which
 * DogHeadBehaviour compares against.
 */
using UnityEngine;

/// Contains hashes for animation states, params and tags.
namespace Cynevik
{
	[RequireComponent(typeof(Animator))]
	[RequireComponent(typeof(DogTube))]
	public class Animations
	{
		/// <summary>
		/// For example, BaseLayer("Collide") hashes "Base Layer.Collide". This equals the
		/// fullPathHash of a state named Collide in a layer named Base Layer, but not that state's
		/// shortNameHash.
		/// </summary>
		private static int BaseLayer(string name) { return Animator.StringToHash("Base Layer." + name); }

		public static readonly int TriggerItemCollected = Animator.StringToHash("Item Collected");

		public class Dog
		{
            /// Override ony of the layer hashes and the hashes might not work in runtime.
            public static readonly int Layer_Base = 0;
			/// <summary>
			/// Layer values are plain indices, not hashes, and must match the order of layers in
			/// the Animator controller.
			/// </summary>
			public static readonly int Layer_Head = 1;

			public static readonly int State_Collide = BaseLayer("Collide");
			public static readonly int State_Landing = BaseLayer("Landing");

			public static readonly int Param_Direction = Animator.StringToHash("Direction");
			public static readonly int Param_Run = Animator.StringToHash("Run");
			public static readonly int Param_Duck = Animator.StringToHash("Duck");
			public static readonly int Param_TubeDeltaPosY = Animator.StringToHash("Tube Delta PosY");
			public static readonly int Param_Fly = Animator.StringToHash("Fly");
			public static readonly int Param_Speed = Animator.StringToHash("Speed");

            public static readonly int Trigger_EatDonut = Animator.StringToHash("Eat Donut");
			public static readonly int Trigger_EatIceCream = Animator.StringToHash("Eat Ice Cream");
			public static readonly int Trigger_Collide = Animator.StringToHash("Collide");
			public static readonly int Trigger_Extend = Animator.StringToHash("Extend");

			/// <summary>
			/// Tag hashes are compared against AnimatorStateInfo.tagHash, not against state hashes.
			/// </summary>
			public static readonly int Tag_Eating = Animator.StringToHash("Eating");
		}

		public class Item
		{
			public static readonly int State_Collected = BaseLayer("Collected");
		}

		public class Food
		{
			public static readonly int Tag_FoodBeingEaten = Animator.StringToHash("FoodBeingEaten");
			public static readonly int Tag_FoodEaten = Animator.StringToHash("FoodEaten");
		}

		public class Donut
		{
			public static readonly int State_Eaten = BaseLayer("Donut Eaten");

			public static readonly int Param_InMouth = Animator.StringToHash("InMouth");
			public static readonly int Param_InMouthOffset = Animator.StringToHash("InMouthOffset");
			/// <summary>
			/// Donut and IceCream both hash "HeadDuck", so their two fields hold the same value.
			/// </summary>
			public static readonly int Param_HeadDuck = Animator.StringToHash("HeadDuck");
        }

		public class IceCream
		{
			public static readonly int Param_HeadDuck = Animator.StringToHash("HeadDuck");
		}

		public class Announcer
		{
			/// <summary>
			/// AnnouncerBehaviour sets this parameter to a random index each time its state exits.
			/// </summary>
			public static readonly int Param_AnimationIndex = Animator.StringToHash("AnimationIndex");
			public static readonly int Trigger_Animate = Animator.StringToHash("Animate");
		}
    }
}
