using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// The player's settings, kept in PlayerPrefs.
    /// </summary>
    public class Preferences
    {
        private const string PLAYER_NAME_KEY = "playerName";

        /// <summary>
        /// Null until a name has been saved.
        /// </summary>
        public string playerName;

        public Preferences()
        {
            if (PlayerPrefs.HasKey(PLAYER_NAME_KEY))
                playerName = PlayerPrefs.GetString(PLAYER_NAME_KEY);
        }

        public void Save()
        {
            PlayerPrefs.SetString(PLAYER_NAME_KEY, playerName);
            PlayerPrefs.Save();
        }
    }
}
