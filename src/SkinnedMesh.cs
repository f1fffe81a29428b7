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
                return ToWorld(baked.vertices, tf.TransformPoint);
            }
        }

        public Vector3[] normals
        {
            get
            {
                skin.BakeMesh(baked);
                return ToWorld(baked.normals, tf.TransformDirection);
            }
        }

        static Vector3[] ToWorld(Vector3[] local, System.Func<Vector3, Vector3> toWorld)
        {
            for (int i = 0; i < local.Length; ++i)
                local[i] = toWorld(local[i]);
            return local;
        }
    }
}
