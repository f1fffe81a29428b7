using UnityEngine;

namespace Cynevik
{
    public class ItemCannon : MonoBehaviour
    {
        public Transform myTarget;
        public GameObject cannonball;
        public float shootAngle;

        private void Start()
        {
        }

        /// <summary>
        /// Launch velocity that reaches the target at the given elevation angle under
        /// Physics.gravity.
        /// </summary>
        private Vector3 BallisticVel(Transform target, float angle)
        {
            Vector3 dir = target.position - transform.position;  // get target direction
            float h = dir.y;  // get height difference
            dir.y = 0;  // remove height
            float dist = dir.magnitude;  // get horizontal distance
            float a = angle * Mathf.Deg2Rad;  // convert angle to radians
            dir.y = dist * Mathf.Tan(a);  // set dir to the elevation angle
            // Adjusts the range for height difference; tan is zero at 0 degrees, so angle must be
            // nonzero.
            dist += h / Mathf.Tan(a);  // correct for small height differences

            // calculate the velocity magnitude
            float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
            return vel * dir.normalized;
        }

        void Update()
        {
            if (Input.GetKeyDown("b"))
            {
                GameObject obj = (GameObject)Instantiate(cannonball, transform.position, Quaternion.identity);
                obj.GetComponent<Rigidbody>().velocity = BallisticVel(myTarget, shootAngle);
                // Balls are removed after 10 seconds whether or not they hit.
                Destroy(obj, 10.0f);
            }
        }
    }
}
