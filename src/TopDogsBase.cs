using UnityEngine;
using UnityEngine.UI;

namespace Cynevik
{
    /// <summary>
    /// The top dogs screen: pages through the global highscores, from page 0 to pageCount - 1.
    /// </summary>
    public class TopDogsBase : MonoBehaviour
    {
        public Text pageCounter;
        public GameObject scoresObject;

        HighscoresModel model;

        void Start()
        {
            model = new GlobalHighscoresModel(this, pageCounter, scoresObject);
            model.UpdateView();
        }

        public void NextPage()
        {
            if (model.page < model.pageCount - 1)
            {
                model.page++;
                model.UpdateView();
            }
        }

        public void PreviousPage()
        {
            if (model.page > 0)
            {
                model.page--;
                model.UpdateView();
            }
        }

        public void BackToMainMenu()
        {
            Application.LoadLevel("MainMenu");
        }
    }
}
