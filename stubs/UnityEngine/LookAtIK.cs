// Stand-in for the asset-store RootMotion.FinalIK.LookAtIK: a look-at solver that keeps its
// weight and target. No bones are turned: the placeholder head has none.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class LookAtIK : MonoBehaviour
    {
        public IKSolverLookAt solver = new IKSolverLookAt();
    }

    public class IKSolverLookAt
    {
        public float IKPositionWeight;
        public Transform target;
    }
}
