/*
 * Turns depth writing on for this object's own material instance.
 */
using UnityEngine;

namespace Cynevik
{
    public class FixTransparentMaterial : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            GetComponent<Renderer>().material.SetInt("_ZWrite", 1);
        }

    }
}
