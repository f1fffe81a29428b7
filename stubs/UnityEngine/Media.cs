// Stand-in for the Unity engine's audio and rendering types. Audio is a device: a source plays
// a blank clip (a name and a length) until its length has passed. Rendering keeps what it is given.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public bool ignoreListenerPause;
        public float dopplerLevel = 1;

        bool playing;
        float startTime;

        /// <summary>From the start until the clip's length has passed; a loop keeps playing.</summary>
        public bool isPlaying
        {
            get { return playing && clip != null && (loop || (Time.time - startTime) * pitch < clip.length); }
        }

        public void Play() { PlayDelayed(0); }
        public void PlayScheduled(double time) { PlayDelayed((float)time - Time.time); }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.time + Mathf.Max(0, delay);
            if (clip != null)
                Engine.Print(string.Format(CultureInfo.InvariantCulture, "play {0} volume {1:F2}", clip.name, volume));
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }

        public void SetInt(string name, int value) { ints[name] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;

        Material instance;

        /// <summary>The object's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance == null)
                    instance = sharedMaterial = new Material(sharedMaterial ?? new Material());
                return instance;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        /// <summary>No bones move the placeholder mesh, so the baked mesh is the shared one.</summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
            mesh.normals = (Vector3[])sharedMesh.normals.Clone();
        }
    }
}
