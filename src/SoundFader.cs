/*
 * Fades AudioSource volumes over time using coroutines run on a single, lazily created host
 * object. FadeIn and FadeOut both go through Fade, and CrossFade starts one of each on two sources
 * with the same duration, so its callback fires when the outgoing source has faded down.
 */
using System;
using System.Collections;
using UnityEngine;

public class SoundFader : MonoBehaviour {

	#region Singleton
	private static SoundFader instance;
	public static SoundFader Instance
	{
		get
		{
			// Created on first access, because StartCoroutine needs a live component to run on.
			if (instance == null)
			{
				GameObject go = new GameObject("SoundFader");
				instance = go.AddComponent<SoundFader>();
			}
			return instance;
		}
	}
	#endregion

	public void FadeIn(AudioSource toFade, float duration, float volumeToReach, Action callBack)
	{
		StartCoroutine(Fade(toFade, duration, 0, volumeToReach, false, callBack));
	}

	public void FadeOut(AudioSource toFade, float duration, float volumeToReach, Action callBack)
	{
		StartCoroutine(Fade(toFade, duration, 0, volumeToReach, true, callBack));
	}

	public void CrossFade(AudioSource toFadeOut, AudioSource toFadeIn, float duration, float volumeToReach, Action callBack)
	{
		FadeIn(toFadeIn, duration, volumeToReach, null);
		FadeOut(toFadeOut, duration, 0, callBack);
	}

	public IEnumerator Fade(AudioSource toFade, float duration, float timeToWaitBefore, float volumeToReach, bool fadeOut, Action callBack)
	{
		if (toFade == null)
		{
			throw new NullReferenceException("The audiosource to fade is mandatory");
		}
		float time = 0;
		if (!fadeOut)
		{
			toFade.volume = 0;
			toFade.Play();
		}
		// Read after the reset, so a fade in always starts from zero; for example, reaching 0.8
		// over 2 s adds about 0.4 per second of frame time.
		float initialVolume = toFade.volume;
		yield return new WaitForSeconds(timeToWaitBefore);
		while (time <= duration)
		{
			time += Time.deltaTime;
			if (fadeOut)
			{
				toFade.volume -= Time.deltaTime * (initialVolume - volumeToReach) / duration;
			}
			else
			{
				toFade.volume += Time.deltaTime * (volumeToReach - initialVolume) / duration;
			}
			yield return new WaitForEndOfFrame();
		}
		if (callBack != null)
		{
			callBack();
		}
	}
}
