/*
 * Handles the main menu buttons: they load scenes through Services.scenes, spawn the settings or
 * coming-soon dialog prefab, or quit the application, and Escape also quits.
 */
using UnityEngine;
using UnityEngine.Assertions;
using SystemIO = System.IO;


namespace Cynevik
{
    public class MainMenuBase : MonoBehaviour
    {
        // settings & coming soon dialog buttons

        public GameObject comingSoonPrefab;
        public GameObject settingsDialogPrefab;
        

        public void Start()
        {
            // Creates the services before any button reaches Services.scenes.
            Services.EnsureServicesExist();
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Quit();
            } 
        }
        
        public void StartGame()
        {
            Services.scenes.LoadGameplay();
        }

        public void ShowCredits()
        {
            Services.scenes.LoadCredits();
        }

        public void ShowTopDogs()
        {
            Services.scenes.LoadTopDogs();
        }

        public void Settings()
        {
            Instantiate(settingsDialogPrefab);
        }
        
        public void ComingSoon()
        {
            Instantiate(comingSoonPrefab);
        }

        public void Quit()
        {
            // Application.Quit has no effect inside the Unity editor.
            Application.Quit();
        }

    }
}
