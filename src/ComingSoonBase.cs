/*
 * Gives an object a parameterless public method that destroys its own GameObject.
 */
using UnityEngine;

namespace Cynevik
{
	public class ComingSoonBase : MonoBehaviour
	{
        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
