/*
 * Tests of the main menu and its dialogs. All but one run in-process through Game and look for
 * played sounds and scene loads in the printed output, and for buttons, texts, inputs and images
 * in the listing printed by show. The restart test instead starts the program twice as a separate
 * process on one data folder and reads its standard output.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

namespace Cynevik.Tests
{
    public class MenuTests
    {
        [Fact]
        public void TheMainMenuShowsItsButtonsAndStartGameLoadsTheLevel()
        {
            var game = new Game();
            var shown = game.Run("show");
            // Each of the six menu buttons must be listed with a text.
            foreach (var button in new[] { "StartGame", "Credits", "TopDogs", "Settings", "ComingSoon", "Quit" })
                Assert.Contains(button + ": text", shown);
            var output = game.Run("click StartGame");
            Assert.Contains("play MenuStartGame", output);
            Assert.Contains("scene Gameplay", output);
        }

        [Fact]
        public void CreditsGoBackToTheMenu()
        {
            var game = new Game();
            var output = game.Run("click Credits");
            Assert.Contains("play MenuButtonPress", output);
            Assert.Contains("scene Credits", output);
            // A frame runs in the Credits scene, which the previous click loaded, before Back is
            // clicked.
            output = game.Run("frames 1", "click Back");
            Assert.Contains("play MenuBack", output);
            Assert.Contains("scene MainMenu", output);
        }

        [Fact]
        public void EscapeOrTheQuitButtonEndsTheProgram()
        {
            var game = new Game();
            game.Run("frames 1");
            Assert.False(Engine.quit);
            // The Escape key takes effect once a frame runs; the frame without it leaves quit
            // unset.
            game.Run("key Escape", "frames 1");
            Assert.True(Engine.quit);

            // A new Game runs Engine.Reset and starts the program again before the Quit button is
            // tried.
            game = new Game();
            Assert.Contains("play ExitGame", game.Run("click Quit"));
            Assert.True(Engine.quit);
        }

        [Fact]
        public void TheComingSoonDialogOpensOverTheMenuAndCloses()
        {
            var game = new Game();
            // Fifteen frames into the dialog's opening animation, the state's normalized time is
            // near 0.5, and the menu's buttons are still listed under the dialog.
            var shown = game.Run("click ComingSoon", "frames 15", "show");
            Assert.Contains("ComingSoonDialog(Clone): image ComingSoon", shown);
            Assert.Contains("StartGame:", shown);
            var animator = Game.Find<Animator>("ComingSoonDialog(Clone)");
            Assert.Equal(0.5f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1);
            Assert.DoesNotContain("ComingSoonDialog", game.Run("click Close", "show"));
        }

        [Fact]
        public void TheNameDialogTrimsAndLowersTheNameAndSavesItOnlyOnOk()
        {
            var game = new Game();
            var shown = game.Run("click Settings", "type Name   Rex ", "show");
            // The trailing newline makes sure no ", not interactable" follows, so a name with
            // spaces around it is accepted, while a name of only spaces disables OK.
            Assert.Contains("OK: text \"OK\"; image Button fill 1.00; button\n", shown);
            Assert.Contains("OK: text \"OK\"; image Button fill 1.00; button, not interactable", game.Run("type Name   ", "show"));
            // OK stores "  Rex" trimmed and lowered as "rex"; Cancel closes the dialog and keeps
            // the stored name.
            Assert.DoesNotContain("SettingsDialog", game.Run("type Name  Rex", "click OK", "show"));
            Assert.Equal("rex", Services.preferences.playerName);

            Assert.Contains("Name: input \"rex\"", game.Run("click Settings", "show"));
            Assert.DoesNotContain("NameLabel", game.Run("type Name Max", "click Cancel", "show"));
            Assert.Equal("rex", Services.preferences.playerName);
        }

        [Fact]
        public void ASavedNameIsThereWhenTheProgramStartsAgain()
        {
            // Both runs get this folder as UNITY_PERSISTENT_DATA_PATH, so the second start reads
            // what the first one saved.
            var data = Path.Combine(Game.dataPath, "restart");
            Play(data, "click Settings", "type Name Bella", "click OK", "quit");
            Assert.Contains("Name: input \"bella\"", Play(data, "click Settings", "show"));
        }

        /// <summary>
        /// Runs Player.dll with dotnet as a child process, writes all commands as newline-separated
        /// input and closes it so the program reaches the end of its input; output is read to the
        /// end before WaitForExit, so the child never blocks on a full output pipe.
        /// </summary>
        static string Play(string data, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", "Player.dll") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = System.AppContext.BaseDirectory };
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = data;
            using var player = Process.Start(start);
            player.StandardInput.Write(string.Join("\n", commands) + "\n");
            player.StandardInput.Close();
            var output = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            return output;
        }
    }
}
