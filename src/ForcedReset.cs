/*
 * Reloads, by name, the first loaded scene whenever the ResetObject cross-platform button is
 * pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(GUITexture))]
public class ForcedReset : MonoBehaviour
{

	// Update is called once per frame
	private void Update ()
	{
	    if (CrossPlatformInputManager.GetButtonDown("ResetObject"))
	    {
            SceneManager.LoadScene(SceneManager.GetSceneAt(0).name);
	    }
	}
}
