/*
 * Shows announcement sprites. Display sets the image and raises a flag, and the next Update fires
 * the Animate trigger. The image starts hidden in Start; AnnouncerBehaviour toggles it through
 * SetVisible when its state is entered and exited.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cynevik
{
	[RequireComponent(typeof(Animator))]
	public class Announcer : MonoBehaviour
	{
        public Sprite sugarRush;
		public int animationCount;

        Animator animator;
		Image image;
		bool setTrigger;

		void Start()
		{
			animator = GetComponent<Animator>();
			image = GetComponent<Image>();
			image.enabled = false;
        }

		void Update()
		{
			// Several Display calls in one frame lead to one trigger, fired on the next Update.
			if (setTrigger)
			{
				animator.SetTrigger(Animations.Announcer.Trigger_Animate);
				setTrigger = false;
			}
		}

		public void Display(Sprite sprite)
		{
			image.sprite = sprite;
            setTrigger = true;
		}

		public void SetVisible(bool visible)
		{
            image.enabled = visible;
        }
	}
}
