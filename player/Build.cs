using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cynevik.Player
{
    /// <summary>
    /// What the editor's scene files would hold, made in code: objects, components and their
    /// field values. Art is a blank placeholder.
    /// </summary>
    static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
        {
            var g = new GameObject(name) { tag = tag };
            g.transform.SetParent(parent, false);
            g.transform.localPosition = new Vector3(x, y, z);
            return g;
        }

        public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
        {
            var c = g.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }

        public static Text Label(GameObject g, string text)
        {
            return g.Add<Text>(t => t.text = text);
        }

        /// <summary>A button that shows its label and calls each listener on a click, in order.</summary>
        public static Button Button(string name, string label, Transform parent, params UnityAction[] onClick)
        {
            var g = Obj(name, parent);
            g.Add<Image>(i => i.sprite = Sprite("Button"));
            Label(g, label);
            var button = g.Add<Button>();
            foreach (var call in onClick)
                button.onClick.AddListener(call);
            return button;
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite { name = name };
        }

        /// <summary>A small ring of vertices at local z, facing out: the placeholder for a model.</summary>
        public static Mesh Ring(string name, float z)
        {
            var mesh = new Mesh { name = name, vertices = new Vector3[8], normals = new Vector3[8] };
            for (int i = 0; i < 8; i++)
            {
                var n = Quaternion.AngleAxis(45 * i, Vector3.forward) * Vector3.up;
                mesh.vertices[i] = n * 0.5f + new Vector3(0, 0, z);
                mesh.normals[i] = n;
            }
            return mesh;
        }
    }
}
