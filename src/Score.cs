namespace Cynevik
{
    /// <summary>
    /// A player's name and points, as a highscore row shows them.
    /// </summary>
    public class Score
    {
        public string name;
        public int score;

        public virtual string scoreStr
        {
            get { return score.ToString(); }
        }
    }
}
