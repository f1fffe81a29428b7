using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cynevik.Tests
{
    /// <summary>
    /// The start program with the main menu loaded, driven by its typed commands.
    /// </summary>
    public class Game
    {
        static readonly List<string> printed = new List<string>();
        public static readonly string dataPath = Path.Combine(Path.GetTempPath(), "cynevik-tests-" + Guid.NewGuid());
        static bool started;
        /// <summary>All that the commands printed since the start.</summary>
        public string log = "";

        public Game()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
            Engine.Reset();
            if (!started)
                Engine.Printed += printed.Add;
            printed.Clear();
            Player.Player.Start();
            started = true;
        }

        /// <summary>Runs the commands and returns what they printed, the scene loads and clips included.</summary>
        public string Run(params string[] commands)
        {
            var output = new StringWriter();
            foreach (var command in commands)
                Player.Player.Run(command, output);
            var all = string.Join("\n", printed) + "\n" + output;
            printed.Clear();
            log += all;
            return all;
        }

        public static T Find<T>(string name) where T : Component
        {
            return Engine.objects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<T>()).First(c => c != null);
        }

        public static List<GameObject> All(string name)
        {
            return Engine.objects.Where(g => g.name == name && g.activeInHierarchy).ToList();
        }

        /// <summary>Runs the frames turning left all the time: the dog circles in place.</summary>
        public void Circle(int frames)
        {
            Run("axis Horizontal -1", "frames " + frames);
        }

        /// <summary>Circles until an item of the kind (0 donut, 1 ice cream, 2 propeller hat) is
        /// thrown, then until it has landed, and returns it.</summary>
        public Transform WaitForItem(int kind)
        {
            for (int i = 0; i < 3000 && GameManager.instance.items[kind].Count == 0; i++)
                Circle(1);
            var item = GameManager.instance.items[kind].Last();
            Circle(95);
            return item;
        }

        /// <summary>Steers to the item with the Horizontal axis, as a player would, until it is picked up.</summary>
        public void Fetch(Transform item, int maxFrames = 1500)
        {
            for (int i = 0; i < maxFrames && item != null && item.GetComponent<Collider>() != null; i++)
                SteerTo(item.position);
        }

        void SteerTo(Vector3 point)
        {
            var head = Find<MoveHead>("DogHead").transform;
            var to = (point - head.position).normalized;
            float side = Vector3.Cross(head.forward, to).y;
            if (Vector3.Dot(head.forward, to) < 0)
                side = side < 0 ? -1 : 1;
            Run("axis Horizontal " + (side > 0.05f ? 1 : side < -0.05f ? -1 : 0), "frames 1");
        }
    }
}
