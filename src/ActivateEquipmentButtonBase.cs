/*
 * Drives an equipment activation button and its radial timer image. Equipping forwards the item to
 * the button controller and shows the timer empty. Activation forwards the item as well; for a
 * propeller hat it either starts a per-frame countdown that fills the timer, or, once activations
 * exceed one, treats the hat as used up, notifying the controller and hiding the timer. Awake must
 * run before any Notify call, since it caches the components of the two assigned objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Cynevik
{
    public class ActivateEquipmentButtonBase : MonoBehaviour
    {
        public GameObject timer;
        public GameObject button;

        ActivateEquipmentButtonController buttonCtrl;
        Image timerImage;
        AnimatedEnabler timerEnabler;

        void Awake()
        {
            timerImage = timer.GetComponent<Image>();
            timerEnabler = timer.GetComponent<AnimatedEnabler>();
            buttonCtrl = button.GetComponent<ActivateEquipmentButtonController>();
        }

        public void NotifyItemEquipped(ItemBase item)
        {
            buttonCtrl.NotifyItemEquipped(item);

            // The timer reads zero until an activation starts a countdown.
            timerImage.fillAmount = 0;
            timerEnabler.EnableObject();
        }

        public void NotifyItemActivated(ItemBase item)
        {
            buttonCtrl.NotifyItemActivated(item);

            PropellerHatBase hat = (item as PropellerHatBase);
            // The else belongs to the inner if: a first activation (activations 1) starts the
            // countdown, and a later one (for example 2) ends the item.
            if (hat != null)
                if (hat.activations == 1)
                    StartCoroutine(Countdown(hat));
                else if (hat.activations > 1)
                    HandleItemDepleted(hat);
        }

        void HandleItemDepleted(ItemBase item)
        {
            buttonCtrl.NotifyItemDestroyed(item);

            // This stops the running Countdown so it cannot keep writing fillAmount after the
            // timer is disabled.
            StopAllCoroutines();
            timerEnabler.DisableObject();
        }

        IEnumerator Countdown(PropellerHatBase hat)
        {
            while (hat.usageTime > 0)
            {
                // The fill follows remaining usage over maximum usage and is rewritten every frame
                // until usageTime reaches zero, so the last value written stays.
                timerImage.fillAmount = hat.usageTime / hat.maxUsageTime;
                yield return null;
            }
        }
    }
}
