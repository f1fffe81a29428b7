/*
 * Steers the dog head each frame and feeds its animator. HandleInput turns the Horizontal axis or
 * the mobile button flags into a damped Direction parameter that depends on the tube's speed. Move
 * then reads that parameter back to rotate and advance the transform while DogTube.move is set.
 * Collecting an item tagged IceCream, through DogHeadBase.ItemCollected, starts a sugar rush: a
 * music switch, an announcement, a wave of donuts and a ten-second ease of the run parameter. The
 * sugarRushes counter lets rushes overlap and returns to gameplay music only when the last one
 * ends.
 */
using UnityEngine;
using System.Collections;

namespace Cynevik
{
    [RequireComponent(typeof(DogHeadBase))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(DogTube))]
    public class MoveHead : MonoBehaviour
    {
        /// <summary>
        /// This is units per frame at tube speed 1, not scaled by Time.deltaTime, so the 60 fps
        /// target set in Awake gives about 7 units a second.
        /// </summary>
        public const float SPEED = 0.11629632f;
        public const float ROTATION_SPEED = 2.25f;
        public const float ANIMATION_DAMP_TIME = 0.15f;
        public const float SUGAR_RUSH_LENGTH = 10f;
        public const float RUN_EASE_DURATION = 1f;

        #region Sprites

        public Sprite sugarRushSprite;

        #endregion

        #region Dependencies

        DogHeadBase headBase;
        DogTube dogTube;
        Animator animator;

        GameManager gameManager;

        Transform tf;

        Announcer announcer;

        #endregion

        #region Mobile
        public bool mobileLeftButtonDown { get; set; }

        public bool mobileRightButtonDown { get; set; }
        #endregion

        #region Fields

        float _run;

        bool _fly;

        /// <summary>Sugar rushes still running.</summary>
        int sugarRushes;
        #endregion

        #region Properties

        public float run
        {
            get { return _run; }
        }

        public bool fly
        {
            get { return _fly; }
            set { _fly = value; }
        }

        #endregion

        void Awake()
        {
            headBase = GetComponent<DogHeadBase>();
            animator = GetComponent<Animator>();
            gameManager = GameManager.instance;
            announcer = GameObject.FindWithTag("Announcer").GetComponent<Announcer>();

            tf = transform;

            Application.targetFrameRate = 60;
        }

        void Start()
        {
            dogTube = GameObject.FindWithTag("DogTube").GetComponent<DogTube>();
            headBase.ItemCollected += MaybeStartSugarRush;
        }

        void OnDestroy()
        {
            headBase.ItemCollected -= MaybeStartSugarRush;
        }

        void Update()
        {
            float dogTubeSpeed = dogTube.speedMultiplier;
            HandleInput(dogTubeSpeed);
            // HandleInput runs first so that Move reads this frame's damped Direction.
            Move(dogTubeSpeed);

            // Animation
            animator.SetFloat(Animations.Dog.Param_Run, run);
            animator.SetBool(Animations.Dog.Param_Fly, fly);
            animator.SetFloat(Animations.Dog.Param_Speed, dogTubeSpeed);
        }

        public void MaybeStartSugarRush(string itemTag)
        {
            if (itemTag == "IceCream")
            {
                // The sugar rush track restarts from the beginning, then fades in over one second.
                gameManager.audioPlayer.StopMusic(AudioPlayer.MUSIC_SUGAR_RUSH);
                gameManager.audioPlayer.PlayMusic(AudioPlayer.MUSIC_SUGAR_RUSH);
                gameManager.audioPlayer.CrossfadeMusic(AudioPlayer.MUSIC_SUGAR_RUSH, duration: 1);

                announcer.Display(sugarRushSprite);

                StartCoroutine(SugarRush());
            }
        }

        IEnumerator SugarRush()
        {
            sugarRushes++;
            // Ten donuts spawn 0.2 s apart, the last one 1.8 s into the rush.
            for (int i = 0; i < 10; i++)
            {
                StartCoroutine(SpawnDonut(i * 0.2f));
            }

            AnimationCurve easeStart = AnimationCurve.EaseInOut(0, 0, RUN_EASE_DURATION, 1);
            AnimationCurve easeEnd = AnimationCurve.EaseInOut(
                SUGAR_RUSH_LENGTH - RUN_EASE_DURATION,
                1,
                SUGAR_RUSH_LENGTH,
                0
            );
            float time = 0;
            // _run eases from 0 to 1 over the first second, holds at 1, and eases back to 0 over
            // the last second; for example, 9.5 s gives 0.5. When rushes overlap, each one writes
            // _run every frame, so whichever coroutine runs last in a frame sets the value.
            while (time < SUGAR_RUSH_LENGTH)
            {
                if (time < RUN_EASE_DURATION)
                {
                    _run = easeStart.Evaluate(time);
                }
                else if (time > (SUGAR_RUSH_LENGTH - RUN_EASE_DURATION))
                {
                    _run = easeEnd.Evaluate(time);
                }
                else
                {
                    _run = 1;
                }

                yield return null;
                time += Time.deltaTime;
            }

            // Music fades back to the gameplay track when the last running rush ends.
            if (--sugarRushes == 0)
                gameManager.audioPlayer.CrossfadeMusic(AudioPlayer.MUSIC_GAMEPLAY, duration: 1);
        }

        IEnumerator SpawnDonut(float wait)
        {
            yield return new WaitForSeconds(wait);
            gameManager.SpawnFood(gameManager.donutPrefab, SUGAR_RUSH_LENGTH);
        }

        /// <summary>
        /// With no root motion from the animation, the head moves itself: forward by SPEED a frame
        /// times the tube's speed, turning up to ROTATION_SPEED degrees a frame by the Direction
        /// parameter (0.5 is straight ahead). It stops with the tube after a collision.
        /// </summary>
        void Move(float speed)
        {
            if (!dogTube.move)
                return;
            // Maps Direction from 0..1 to a turn of −1..1. For example, 0.1 gives −0.8, which is
            // about 1.8° per frame, and the negative angle about up turns left.
            float turn = (animator.GetFloat(Animations.Dog.Param_Direction) - 0.5f) * 2;
            tf.rotation = Quaternion.AngleAxis(turn * ROTATION_SPEED, Vector3.up) * tf.rotation;
            tf.position += tf.forward * SPEED * speed;
        }

        void HandleInput(float speed)
        {
            float damping = Time.deltaTime;

            float horizontalInput = Input.GetAxis("Horizontal");
            // An axis value beyond ±0.5 counts as pressed, and left takes priority when left and
            // right are both active.
            bool isLeftKeyDown = horizontalInput < -0.5f;
            bool isRightKeyDown = horizontalInput > 0.5f;

            // At tube speed 1 the offset is 0, giving targets of 0.1 and 0.9. At speed 2 it is
            // 0.5, giving 0.3 and 0.7. At speed 3 both targets become 0.5, so there is no turning.
            // Lerp clamps its input, so speeds below 1 act as 1 and speeds above 3 act as 3.
            float speedOffset = (speed - 1) * 0.5f;
            float turnLeft = Mathf.Lerp(0.1f, 0.5f, speedOffset);
            float turnRight = Mathf.Lerp(0.9f, 0.5f, speedOffset);

            if (isLeftKeyDown || mobileLeftButtonDown)
            {
                // The damped SetFloat moves Direction toward the target over about
                // ANIMATION_DAMP_TIME instead of jumping straight to it.
                animator.SetFloat(Animations.Dog.Param_Direction, turnLeft, ANIMATION_DAMP_TIME, damping);
            }
            else if (isRightKeyDown || mobileRightButtonDown)
            {
                animator.SetFloat(Animations.Dog.Param_Direction, turnRight, ANIMATION_DAMP_TIME, damping);
            }
            else
            {
                animator.SetFloat(Animations.Dog.Param_Direction, 0.5f, ANIMATION_DAMP_TIME, damping);
            }
        }
    }
}
