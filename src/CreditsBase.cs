/*
 * Credits screen behaviour whose only action loads the "MainMenu" scene through
 * Application.LoadLevel.
 */
using UnityEngine;

namespace Cynevik
{
	public class CreditsBase : MonoBehaviour
	{
		void Start()
		{
		
		}
	
		void Update()
		{
		
		}

        public void BackToMainMenu()
        {
			Application.LoadLevel("MainMenu");
        }
	}
}
