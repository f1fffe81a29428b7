using UnityEngine;
using UnityEngine.UI;

namespace Cynevik
{
    /// <summary>
    /// One page of highscores shown in the rows under scoresObject. Each row has a name Text and
    /// a score Text; rows past the end of the page show the shared empty score.
    /// </summary>
    public abstract class HighscoresModel
    {
        public static readonly Score Empty = new EmptyScore();

        public int page;

        protected Text pageCounter;
        protected GameObject scoresObject;

        protected HighscoresModel(Text pageCounter, GameObject scoresObject)
        {
            this.pageCounter = pageCounter;
            this.scoresObject = scoresObject;
        }

        public abstract Score this[int i] { get; }

        public virtual int pageCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Writes the page counter, for example "1 / 5", and fills every row from the indexer.
        /// </summary>
        public virtual void UpdateView()
        {
            pageCounter.text = (page + 1) + " / " + pageCount;

            var rows = scoresObject.transform;
            for (int i = 0; i < rows.childCount; ++i)
            {
                var texts = rows.GetChild(i).GetComponentsInChildren<Text>();
                var score = this[i];
                texts[0].text = score.name ?? string.Empty;
                texts[1].text = score.scoreStr;
            }
        }
    }
}
