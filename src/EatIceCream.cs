/*
 * Passes the ice cream animator's HeadDuck parameter on to other code, reading the current value
 * on each access.
 */
using UnityEngine;

namespace Cynevik {
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(FoodBase))]
    public class EatIceCream : MonoBehaviour
    {

        private Animator animator;
        private FoodBase foodBase;
        private Transform tf;

        void Awake()
        {
            animator = GetComponent<Animator>();
            foodBase = GetComponent<FoodBase>();
            tf = transform;
        }

        // Use this for initialization
        void Start()
        {
    
        }

        public float headDuck { get { return animator.GetFloat(Animations.IceCream.Param_HeadDuck); } }
    }
}
