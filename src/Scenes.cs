using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// Loads the game's scenes by name; each must be in the build settings.
    /// </summary>
    public class Scenes
    {
        public void LoadGameplay()
        {
            Application.LoadLevel("Gameplay");
        }

        public void LoadCredits()
        {
            Application.LoadLevel("Credits");
        }

        public void LoadTopDogs()
        {
            Application.LoadLevel("TopDogs");
        }
    }
}
