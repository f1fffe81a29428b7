/*
 * Food item that counts as picked up while the dog head reports it as being eaten. It can be taken
 * only when not already being eaten, and it ends the eating on the head before the base collection
 * runs.
 */
using UnityEngine;

namespace Cynevik
{
    [RequireComponent(typeof(Animator))]
    public class FoodBase : ItemBase
    {
        public override bool pickedUp
        {
            get { return beingEaten; }
        }

        public bool beingEaten
        {
            get { return dogHeadBase.IsEatingFood(tf); }
        }

        private bool _startedDogExtension;
        public bool startedDogExtension { get { return _startedDogExtension; } }

        /// <summary>
        /// Records that extension was asked for once the head has been told.
        /// </summary>
        public void StartDogExtension()
        {
            dogHeadBase.StartDogExtension(this);
            _startedDogExtension = true;
        }

        public override void NotifyIsCollected ()
        {
            dogHeadBase.FinishEating(tf);
            base.NotifyIsCollected ();
        }

        public override bool CanPickUp()
        {
            return !dogHeadBase.IsEatingFood(tf);
        }
    }
}
