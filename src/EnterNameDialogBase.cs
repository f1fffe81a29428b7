/*
 * Dialog that fills in the saved player name and normalises each edit. It enables OK only for
 * non-empty input, then saves the name to preferences and closes itself on submit.
 */
using UnityEngine;

namespace Cynevik
{
    public class EnterNameDialogBase : MonoBehaviour
    {

        public UnityEngine.UI.InputField nameField;
        public UnityEngine.UI.Button okButton;

        private string name;

        // Use this for initialization
        void Start()
        {
            var name = Services.preferences.playerName;
            if (name != null)
            {
                nameField.text = name;
            }
        }

        /// <summary>
        /// Example: "  Rex " is stored as "rex". Whitespace-only input becomes empty and disables
        /// OK.
        /// </summary>
        public void OnNameValueChanged(string name)
        {
            name = name.Trim();
            name = name.ToLower();
            var valid = IsValid(name);
            if (valid)
            {
                this.name = name;
            }
            else
            {
                this.name = name;
            }
            okButton.interactable = valid;
        }

        private static bool IsValid(string name)
        {
            return !string.IsNullOrEmpty(name);
        }

        /// <summary>
        /// Does nothing for an empty name, so the dialog stays open.
        /// </summary>
        public void SubmitName()
        {
            if (IsValid(name))
            {
                Services.preferences.playerName = name;
                Services.preferences.Save();

                Destroy(gameObject);
            }
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
