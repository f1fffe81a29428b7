using System.Collections;
using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// Equipment that lets the dog fly. The first activation takes off for at most maxUsageTime
    /// seconds; the second, by the player or when the time runs out, lands and uses the hat up.
    /// </summary>
    public class PropellerHatBase : EquipmentBase
    {
        public float maxUsageTime = 6;

        public int activations;
        public float usageTime;

        public override void DoActivate()
        {
            activations++;
            if (activations == 1)
                StartCoroutine(Fly());
            else if (activations == 2)
                Land();
        }

        IEnumerator Fly()
        {
            moveHead.fly = true;
            gameManager.audioPlayer.ChopperFly(maxUsageTime);

            usageTime = maxUsageTime;
            while (activations == 1 && usageTime > 0)
            {
                yield return null;
                usageTime = Mathf.Max(usageTime - Time.deltaTime, 0);
            }

            // Out of time: the hat lands as if the player had pressed the button again.
            if (activations == 1)
                gameManager.ActivateEquippedItem();
        }

        void Land()
        {
            // Landing early jumps the chopper sound ahead to its landing part.
            if (usageTime > 0)
                gameManager.audioPlayer.ChopperLanding(maxUsageTime);

            moveHead.fly = false;
            DestroyAfterUse();
        }
    }
}
