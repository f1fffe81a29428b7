using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// The current, skinned vertices and normals of the SkinnedMeshRenderer beside it, in world
    /// space, so the tube can be stitched to the head and rear models.
    /// </summary>
    [RequireComponent(typeof(SkinnedMeshRenderer))]
    public class SkinnedMesh : MonoBehaviour
    {
        SkinnedMeshRenderer skin;
        Mesh baked;
        Transform tf;

        void Awake()
        {
            skin = GetComponent<SkinnedMeshRenderer>();
            baked = new Mesh();
            tf = transform;
        }

        public Vector3[] vertices
        {
            get
            {
                skin.BakeMesh(baked);
                var result = baked.vertices;
                for (int i = 0; i < result.Length; ++i)
                    result[i] = tf.TransformPoint(result[i]);
                return result;
            }
        }

        public Vector3[] normals
        {
            get
            {
                skin.BakeMesh(baked);
                var result = baked.normals;
                for (int i = 0; i < result.Length; ++i)
                    result[i] = tf.TransformDirection(result[i]);
                return result;
            }
        }
    }
}
