using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine.UI;
using System;
using System.Linq;

namespace Cynevik {
    public class GlobalHighscoresModel : HighscoresModel {

        public const string fetchURL = "https://highscores.example/scores/page/{0}";
        public const string submitURL = "https://highscores.example/scores/post";

        TopDogsBase topDogsBase;
        HighScores scores;

        public GlobalHighscoresModel(TopDogsBase topDogsBase, Text pageCounter, GameObject scoresObject ) : 
            base( pageCounter, scoresObject  ) {

            this.topDogsBase = topDogsBase;
        }

        /// <summary>
        /// Indices past the fetched list yield HighscoresModel.Empty, so with three scores, index 5
        /// gives the empty entry.
        /// </summary>
        public override Score this[int i] {
            get {
                if (i < scores.scores.Count)
                    return scores.scores[i];
                return HighscoresModel.Empty;
            }
        }

        public override int pageCount {
            get {
                // Fixed at five pages, whatever the server returns.
                return 5;
            }
        }

        public override void UpdateView() {
            // The download runs as a coroutine hosted by topDogsBase, so this returns at once and
            // the view refreshes later, when FetchScores finishes.
            topDogsBase.StartCoroutine( FetchScores() );
        }

        IEnumerator FetchScores() {
            string url = string.Format( fetchURL, page );
            // The HIGHSCORES_URL setting points the game at another server, such as one on this machine.
            string server = Environment.GetEnvironmentVariable( "HIGHSCORES_URL" );
            if ( server != null )
                url = server.TrimEnd( '/' ) + new Uri( url ).PathAndQuery;
            using WWW request  = new WWW( url );
            yield return request;
            // A failed download leaves the list as it was.
            if ( request.error != null ) {
                Debug.LogError( request.error );
                yield break;
            }
            string json = request.text;
            scores  = HighScores.Load( json );
            // The base refresh runs only after the new scores replace the old ones.
            base.UpdateView();
        }
    }

    public class EmptyScore : Score {
        /// <summary>
        /// Gives blank text for slots with no score.
        /// </summary>
        public override string scoreStr {
            get {
                return string.Empty;
            }
        }
    }
}
