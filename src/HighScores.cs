using System.Collections.Generic;
using UnityEngine;

namespace Cynevik
{
    /// <summary>
    /// A page of scores as the highscore server sends it: {"scores":[{"name":..,"score":..}]}.
    /// </summary>
    public class HighScores
    {
        public List<Score> scores = new List<Score>();

        public static HighScores Load(string json)
        {
            return JsonUtility.FromJson<HighScores>(json);
        }
    }
}
