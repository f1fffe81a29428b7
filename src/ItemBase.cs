/*
 * Animates a spawned pickup in an arc from outside the level onto its goal spot, then lets the
 * player collect it or lets it expire. Init has to run right after instantiation, before Start,
 * because it sets the goal, the lifetime and the start point that Start's ThrowItem coroutine
 * flies from. ThrowItem marks the item landed and then starts Expire. Once the item has landed, a
 * trigger contact collects it unless the head is flying or CanPickUp refuses. Collect hands the
 * transform to DogHeadBase.StartEating and raises collected, and NotifyIsCollected reports the
 * item to GameManager.
 */
using UnityEngine;
using System.Collections;

namespace Cynevik
{
    public class ItemBase : MonoBehaviour
    {
        // Distance from the goal position at which an item starts its throw
        private const float throwDistance = 50f;
        /// <summary>
        /// Serves as gravity for ThrowItem's vertical arc, in place of Physics.gravity.
        /// </summary>
        protected const float g = 75f;


        // Local mirrors of objects for substitutable dependencies
        protected GameManager gameManager;
        protected DogHeadBase dogHeadBase;
        protected MoveHead moveHead;
        protected Animator animator;
        protected Destroyer pickupDestroyer;
        protected Destroyer expireDestroyer;
        protected Destroyer useDestroyer;

        // Transforms
        protected Transform tf;
        protected Vector3 levelCenter;


        // Positions, Vectors and Rotations
        protected Vector3 startPosition;
        protected Vector3 goalPosition;
        public Vector3 upDirection = UnityEngine.Vector3.up;

        protected Quaternion startRotation;
        protected Quaternion goalRotation;

        // Times and durations
        protected float lifetime;

        // States
        protected bool landed;
        public virtual bool pickedUp
        {
            get
            {
                return false;
            }
        }

        // Events
        public event System.Action collected;

        protected virtual void Awake()
        {
            tf = transform;

            animator = GetComponent<Animator>();
            GameObject player = GameObject.FindWithTag("Player");
            dogHeadBase = player.GetComponent<DogHeadBase>();
            moveHead = player.GetComponent<MoveHead>();

            // Each Destroyer is sorted by its trigger. Expire and Update use expireDestroyer
            // without a null check, so an item needs one with ItemExpired, while pickupDestroyer
            // is optional.
            Component[] destroyers = GetComponents(typeof(Destroyer));
            foreach (Destroyer destroyer in destroyers)
            {
                if (destroyer.trigger == Destroyer.Trigger.ItemExpired) expireDestroyer = destroyer;
                else if (destroyer.trigger == Destroyer.Trigger.ItemPickedUp) pickupDestroyer = destroyer;
                else if (destroyer.trigger == Destroyer.Trigger.ItemUsed) useDestroyer = destroyer;
            }

            startRotation = tf.localRotation;
        }

        public void Init(GameManager gameManager, Vector3 goalPosition, Quaternion goalRotation, float lifetime)
        {
            this.gameManager = gameManager;
            this.goalPosition = goalPosition;
            this.goalRotation = goalRotation;
            this.lifetime = lifetime;

            Rect levelBounds = gameManager.levelBounds;
            
            Vector2 launchAreaCenter = levelBounds.center;

            // levelBounds is a 2D rect on the ground plane, so its y becomes z here.
            levelCenter = new Vector3(launchAreaCenter.x, 0, launchAreaCenter.y);

            ComputeStartPosition();
            tf.localPosition = startPosition;
        }

        protected void ComputeStartPosition()
        {
            // The start lies throwDistance units past the goal, on the line out from the level
            // center. For example, a goal at (10,0,0) with the center at the origin gives a start
            // of (60,0,0). A goal exactly at the center normalizes to zero, so the item starts on
            // the goal itself.
            Vector3 direction = (goalPosition - levelCenter).normalized * throwDistance;

            startPosition = goalPosition + direction;
        }

        void Start()
        {
            StartCoroutine(ThrowItem());
        }

        protected virtual void Update()
        {
            if (pickedUp)
            {
                expireDestroyer.AbortDestroying();
            }
        }

        

        protected IEnumerator ThrowItem()
        {
            float endTime = 1.5f;
            // The vertical offset v·t − g·t²/2 is zero at t=0 and at t=endTime, so the arc starts
            // and ends on the lerped line. Here v is 75·1.5·0.5 = 56.25, and the arc peaks at 0.75
            // s about 21.1 units up.
            float initialSpeedY = g * endTime * 0.5f;
            float time = 0.0f;

            while (time < endTime)
            {
                float t = time / endTime;
                float deltaPosY = initialSpeedY * time - 0.5f * g * time * time;
                
                Vector3 pos = Vector3.Lerp(startPosition, goalPosition, t);
                pos.y += deltaPosY;
                Quaternion rot = Quaternion.Slerp(startRotation, goalRotation, t);

                Debug.DrawLine(startPosition, goalPosition);

                tf.localPosition = pos;
                tf.localRotation = rot;

                yield return null;
                // Time advances after the yield, so the last frame of the loop stops short of
                // endTime, and the lines after the loop snap to the exact goal pose.
                time += Time.deltaTime;
            }

            tf.localPosition = goalPosition;
            tf.localRotation = goalRotation;
            landed = true;

            StartCoroutine(Expire());
        }

        protected IEnumerator Expire()
        {
            // Lifetime counts from landing. Waiting lifetime minus the destroy duration makes the
            // expire effect finish at lifetime, so a lifetime of 10 with a duration of 2 starts it
            // 8 s after landing.
            yield return new WaitForSeconds(lifetime - expireDestroyer.duration);

            // This is skipped if the item was picked up during the wait, and Update also aborts a
            // destroy that is already running.
            if (!pickedUp)
            {
                yield return expireDestroyer.StartDestroying();
                gameManager.NotifyItemDestroyed(tf);
            }
        }

        void OnTriggerEnter( Collider other)
        {
            if (landed)
            {
                if (!moveHead.fly && CanPickUp())
                {
                    Collect();
                }
            }
        }

        protected virtual void Collect()
        {
            // Removing the collider stops further trigger contacts from collecting the item twice.
            Destroy(GetComponent<Collider>());
            animator.SetTrigger(Animations.TriggerItemCollected);
            this.dogHeadBase.StartEating(this.tf);

            if (pickupDestroyer != null)
            {
                pickupDestroyer.StartDestroying();
            }

            if (collected != null)
            {
                collected();
            }
        }

        public virtual bool CanPickUp()
        {
            return true;
        }

        public virtual void NotifyIsCollected()
        {
            gameManager.NotifyItemDestroyed(tf);
            // Destroys the object immediately only when Awake found no pickup destroyer.
            if (pickupDestroyer == null) Destroy(gameObject);
        }
    }
}
