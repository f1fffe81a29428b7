/*
 * Builds the main menu, credits and top dogs scenes. Each scene root carries an AudioPlayer and
 * the scene's own component. Most menu buttons get two listeners, the sound first and then the
 * action, and the button calls them in that order. The main menu's two dialogs are built as
 * prefabs and handed to MainMenuBase.
 */
using UnityEngine;
using UnityEngine.UI;
using static Cynevik.Player.Build;

namespace Cynevik.Player
{
    /// <summary>The main menu with its dialogs, the credits and the top dogs screen.</summary>
    static class MenuScenes
    {
        public static void MainMenu()
        {
            var menu = Obj("MainMenu");
            var audio = menu.Add<AudioPlayer>();
            var main = menu.Add<MainMenuBase>();
            // Both dialogs are made as prefabs while the menu is built, before any button can open
            // them.
            main.comingSoonPrefab = ComingSoonDialog();
            main.settingsDialogPrefab = SettingsDialog();

            Button("StartGame", "Start game", null, audio.MenuStartGame, main.StartGame);
            Button("Credits", "Credits", null, audio.MenuButtonPress, main.ShowCredits);
            Button("TopDogs", "Top dogs", null, audio.MenuButtonPress, main.ShowTopDogs);
            Button("Settings", "Settings", null, audio.MenuButtonPress, main.Settings);
            Button("ComingSoon", "Coming soon", null, audio.MenuButtonPress, main.ComingSoon);
            // Quit plays the exit sound, not the usual button press, before the menu quits.
            Button("Quit", "Quit", null, audio.ExitGame, main.Quit);
        }

        static GameObject ComingSoonDialog()
        {
            var dialog = Obj("ComingSoonDialog").AsPrefab();
            var comingSoon = dialog.Add<ComingSoonBase>();
            dialog.Add<Image>(i => i.sprite = Sprite("ComingSoon"));
            var controller = new RuntimeAnimatorController();
            controller.AddState("Show", 0.5f);
            dialog.Add<Animator>(a => a.runtimeAnimatorController = controller);
            // The forced clip and the Show state are both 0.5 long.
            dialog.Add<ForcePlayAnimation>(f =>
            {
                f.animation = new AnimationClip { name = "ComingSoonShow", length = 0.5f };
                f.stateName = "Show";
            });
            Label(Obj("ComingSoonText", dialog.transform), "Coming soon");
            // Close has only one listener, the dialog's own Destroy, and plays no click sound.
            Button("Close", "Close", dialog.transform, comingSoon.Destroy);
            return dialog;
        }

        static GameObject SettingsDialog()
        {
            var dialog = Obj("SettingsDialog").AsPrefab();
            var enterName = dialog.Add<EnterNameDialogBase>();
            Label(Obj("NameLabel", dialog.transform), "Your name");
            enterName.nameField = Obj("Name", dialog.transform).Add<InputField>();
            // Every edit of the name goes to OnNameValueChanged.
            enterName.nameField.onValueChanged.AddListener(enterName.OnNameValueChanged);
            enterName.okButton = Button("OK", "OK", dialog.transform, enterName.SubmitName);
            // OK begins not interactable. The player's click command refuses it, and Show lists it
            // as not interactable, until something makes it interactable.
            enterName.okButton.interactable = false;
            Button("Cancel", "Cancel", dialog.transform, enterName.Destroy);
            return dialog;
        }

        public static void Credits()
        {
            var screen = Obj("Credits");
            var audio = screen.Add<AudioPlayer>();
            var credits = screen.Add<CreditsBase>();
            Label(Obj("CreditsText"), "Design, code, art and sound: the team");
            Button("Back", "Back", null, audio.MenuBack, credits.BackToMainMenu);
        }

        public static void TopDogs()
        {
            var screen = Obj("TopDogs");
            var audio = screen.Add<AudioPlayer>();
            var topDogs = screen.Add<TopDogsBase>();
            topDogs.pageCounter = Label(Obj("PageCounter"), "");
            topDogs.scoresObject = Obj("Scores");
            // Ten rows under Scores, each with a name Text and then a score Text.
            // HighscoresModel.UpdateView walks the children of scoresObject and takes texts[0] as
            // the name and texts[1] as the score. The order the labels are made in therefore
            // matters, and the row object itself carries no Text.
            for (int i = 1; i <= 10; i++)
            {
                var row = Obj("Row" + i, topDogs.scoresObject.transform);
                Label(Obj("Name" + i, row.transform), "");
                Label(Obj("Score" + i, row.transform), "");
            }
            Button("Previous", "Previous", null, audio.MenuButtonPress, topDogs.PreviousPage);
            Button("Next", "Next", null, audio.MenuButtonPress, topDogs.NextPage);
            Button("Back", "Back", null, audio.MenuBack, topDogs.BackToMainMenu);
        }
    }
}
