using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// The game-wide services that outlive the scenes: the one persistent Audio object, the saved
    /// preferences and the scene loading. Each is made on first use, so a component's Awake may
    /// ask for one before MainMenuBase.Start has run.
    /// </summary>
    public static class Services
    {
        static Audio _audio;
        static Preferences _preferences;
        static Scenes _scenes;

        public static Audio audio { get { EnsureServicesExist(); return _audio; } }
        public static Preferences preferences { get { EnsureServicesExist(); return _preferences; } }
        public static Scenes scenes { get { EnsureServicesExist(); return _scenes; } }

        public static void EnsureServicesExist()
        {
            // Audio keeps itself across scene loads (DontDestroyOnLoad in its Awake).
            if (_audio == null)
                _audio = new GameObject("Audio").AddComponent<Audio>();
            if (_preferences == null)
                _preferences = new Preferences();
            if (_scenes == null)
                _scenes = new Scenes();
        }
    }
}
