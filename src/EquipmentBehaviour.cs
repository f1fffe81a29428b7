/*
 * Animator state behaviour whose enter callback does nothing; one instance is shared between
 * animators.
 */
using UnityEngine;
using Cynevik;


[SharedBetweenAnimatorsAttribute]
public class EquipmentBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
