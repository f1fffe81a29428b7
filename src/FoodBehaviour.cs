/*
 * Animator state behaviour that, after the state tagged FoodBeingEaten has played through once,
 * tells the FoodBase on the same object that it has been collected.
 */
using UnityEngine;
using Cynevik;


public class FoodBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Per-instance flag that makes the notification fire once. The behaviour is not marked as
    /// shared, so each animator has its own instance.
    /// </summary>
    private bool foodEaten;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // normalizedTime reaches 1 at the end of the first full play of the state.
        if (!foodEaten && stateInfo.tagHash == Animations.Food.Tag_FoodBeingEaten && stateInfo.normalizedTime >= 1)
        {
            var item = animator.GetComponent<FoodBase>();
            item.NotifyIsCollected();
            foodEaten = true;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
