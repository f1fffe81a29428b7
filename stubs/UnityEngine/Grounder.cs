// Stand-in for the asset-store IK grounding component that DogRearBase finds beside it: it keeps
// the height offset that it is given. No feet are planted: the placeholder rear has none.
using UnityEngine;

public class Grounder : MonoBehaviour
{
    public float heightOffset;
}
