/*
 * Drives the game from text instead of a screen. Main sends the Engine's printed lines to the
 * console. Start registers a builder for each scene name and loads MainMenu. Run then handles one
 * command per input line until input ends or the game quits. Clicks and typing go through Find,
 * which looks up an active, enabled component by object name, and Show prints what a player would
 * see and hear.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Cynevik.Player
{
    /// <summary>
    /// Plays the part of the Unity player: registers the scenes, loads MainMenu, then reads typed
    /// commands, one a line, and runs frames.
    /// </summary>
    public static class Player
    {
        public static int Main()
        {
            Engine.Printed += Console.WriteLine;
            Start();
            string line;
            // Reading stops at end of input, or when Run returns false after a quit command or
            // once the engine has quit.
            while ((line = Console.ReadLine()) != null && Run(line, Console.Out))
            {
            }
            return 0;
        }

        public static void Start()
        {
            // The invariant culture makes numbers print and parse with a dot, both for positions
            // and "F2" values in Show and for axis input.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.RegisterScene("MainMenu", MenuScenes.MainMenu);
            Engine.RegisterScene("Credits", MenuScenes.Credits);
            Engine.RegisterScene("TopDogs", MenuScenes.TopDogs);
            Engine.RegisterScene("Gameplay", GameplayScene.Build);
            // Loading MainMenu runs the builder registered under that name. Settle and StartNew
            // follow in the same order used after each click or typed text.
            Application.LoadLevel("MainMenu");
            Engine.Settle();
            Engine.StartNew();
        }

        /// <summary>Runs one command; false once the player ends.</summary>
        public static bool Run(string line, TextWriter output)
        {
            // The command is split off at the first space only. For "type" the rest keeps its
            // spaces: "type Name  Rex " gives the field "Name" and the text " Rex ". For other
            // commands the rest is trimmed.
            var parts = line.TrimStart().Split(' ', 2);
            var rest = parts.Length > 1 ? parts[1] : "";
            if (parts[0] != "type")
                rest = rest.Trim();
            switch (parts[0])
            {
                case "frames":
                    // "frames 5" runs up to five frames and stops early once the engine quits. A
                    // non-number makes int.Parse throw.
                    for (int n = int.Parse(rest); n > 0 && !Engine.quit; n--)
                        Engine.Frame();
                    break;
                case "click":
                    var button = Find<Button>(rest);
                    if (button == null)
                        output.WriteLine("no button " + rest);
                    else if (!button.interactable)
                        output.WriteLine(rest + " is not interactable");
                    else
                        button.onClick.Invoke();
                    // The engine settles even when the click was refused or no button was found.
                    Engine.Settle();
                    Engine.StartNew();
                    break;
                case "type":
                    var args = rest.Split(' ', 2);
                    var field = Find<InputField>(args[0]);
                    if (field == null)
                        output.WriteLine("no input field " + args[0]);
                    else
                        field.text = args.Length > 1 ? args[1] : "";
                    Engine.Settle();
                    Engine.StartNew();
                    break;
                case "key":
                    Input.PressKey(rest);
                    break;
                case "axis":
                    var axis = rest.Split(' ');
                    // The command needs a name and a number, as in "axis Horizontal -1".
                    Input.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show(output);
                    break;
                case "quit":
                    // quit returns false at once. Every other command returns whether the engine
                    // is still running.
                    return false;
                // A blank or all-space line ends up as an empty command and does nothing.
                case "":
                    break;
                default:
                    output.WriteLine("unknown command " + parts[0]);
                    break;
            }
            return !Engine.quit;
        }

        static T Find<T>(string name) where T : Behaviour
        {
            // Returns the first object in engine order whose name matches, that is active in the
            // hierarchy and whose component is enabled. Inactive or disabled matches are skipped.
            foreach (var g in Engine.objects)
                if (g.name == name && g.activeInHierarchy && g.GetComponent<T>() is T c && c.enabled)
                    return c;
            return null;
        }

        /// <summary>The scene's name, then a line for each active object with what a player sees or hears of it.</summary>
        public static void Show(TextWriter output)
        {
            output.WriteLine("scene " + Engine.sceneName);
            foreach (var g in Engine.objects)
            {
                if (!g.activeInHierarchy)
                    continue;
                var seen = new List<string>();
                // A position is printed only for objects with a renderer, collider or rigidbody.
                if (g.GetComponent<Renderer>() != null || g.GetComponent<Collider>() != null || g.GetComponent<Rigidbody>() != null)
                    seen.Add("at " + g.transform.position);
                if (g.GetComponent<TubeRenderer>() is TubeRenderer tube)
                    seen.Add("tube of " + tube.points.Length + " rings");
                if (g.GetComponent<Text>() is Text text && text.enabled)
                    seen.Add("text \"" + text.text + "\"");
                if (g.GetComponent<Image>() is Image image && image.enabled)
                    seen.Add("image " + (image.sprite == null ? "blank" : image.sprite.name) + " fill " + image.fillAmount.ToString("F2"));
                if (g.GetComponent<Button>() is Button button && button.enabled)
                    seen.Add(button.interactable ? "button" : "button, not interactable");
                if (g.GetComponent<InputField>() is InputField field)
                    seen.Add("input \"" + field.text + "\"");
                // Every AudioSource on the object is checked, and only those playing are listed,
                // with their clip and volume.
                foreach (AudioSource source in g.GetComponents(typeof(AudioSource)))
                    if (source.isPlaying)
                        seen.Add("plays " + source.clip.name + " volume " + source.volume.ToString("F2"));
                // Objects with nothing seen or heard print no line.
                if (seen.Count > 0)
                    output.WriteLine(g.name + ": " + string.Join("; ", seen));
            }
        }
    }
}
