/*
 * Shows three splash logos one after another, then loads the configured scene, unless a button
 * press skips ahead. Each fade starts from the previous fade's callback, so the logos appear
 * strictly in order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreenManager : MonoBehaviour
{

	#region Private variables

	[SerializeField] private Image ggjLogo;
	[SerializeField] private Image pushStartLogo;
	[SerializeField] private Image gameLogo;

	[SerializeField] private float fadeTime;
	[SerializeField] private string sceneToLoad;

	private const string _A1 = "Con1_A";
	private const string _A2 = "Con2_A";

 	#endregion

    void Start ()
    {
		Fader2D.Instance.FadeIn(ggjLogo, fadeTime, ()=>{
			Fader2D.Instance.FadeOut(ggjLogo, fadeTime, ()=>{
				Fader2D.Instance.FadeIn(pushStartLogo, fadeTime, ()=>{
					Fader2D.Instance.FadeOut(pushStartLogo, fadeTime, ()=>{
						Fader2D.Instance.FadeIn(gameLogo, fadeTime, ()=>{
							Fader2D.Instance.FadeOut(gameLogo, fadeTime, ()=>{
								SceneManager.LoadScene(sceneToLoad);
							});
						});
					});
				});
			});
		});
    }
    
    void Update ()
    {
		// Either named input button loads the scene at once, without waiting for the fade chain.
		if(Input.GetButton(_A1) || Input.GetButton(_A2))
		{
			SceneManager.LoadScene(sceneToLoad);
		}       
    }
}
