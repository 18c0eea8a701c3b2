/*
 * Wraps the required AudioSource with immediate, delayed, random-pitch and fading playback; the
 * delayed forms use coroutines that wait a set number of end-of-frame yields first.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AudioSource))]
public class SFX : MonoBehaviour {

	public void PlayNow() {
		audio.Play();
	}

	public void PlayNowWaitFrames(int nbFramesWait) {
		StartCoroutine(coroutineWaitPlay(nbFramesWait));
	}

	private IEnumerator coroutineWaitPlay(int nbFrameWait) {
		
		for (int i = 0; i < nbFrameWait; i++) {
			
			yield return new WaitForEndOfFrame();
			
		}

		PlayNow();
	}

	public void StopNow() {
		audio.Stop();
	}

	public void PlayNowRandomPitch(float minPitch, float maxPitch) {
		audio.pitch = Random.Range(minPitch, maxPitch);
		PlayNow();
	}

	public void Fade(float volumeStart, float volumeWanted, float timeFade, int nbFramesWait) {
		
		StartCoroutine(coroutineModifyVolume(volumeStart,volumeWanted,timeFade,nbFramesWait));
		
	}
	
	private IEnumerator coroutineModifyVolume(float volumeStart, float volumeWanted, float timeModify, int nbFramesWait) {
		
		for (int i = 0; i < nbFramesWait; i++) {
			
			yield return new WaitForEndOfFrame();
			
		}
		
		// The fade runs about 30 steps per second; e.g. 1 s gives 30 steps of about 0.033 s ending
		// at 29/30 of the way, and under 1/30 s gives no steps.
		int nbIterations = Mathf.FloorToInt(timeModify * 30);
		
		audio.volume=volumeStart;
		audio.Play();
		
		for (int i = 0; i < nbIterations; i++) {
			
			audio.volume=Mathf.Lerp(volumeStart,volumeWanted,(float)i/nbIterations);
			
			yield return new WaitForSeconds(timeModify/nbIterations);
			
		}
		
		// Fading to zero or below also stops playback.
		if (volumeWanted<=0) {
			audio.Stop();
		}
		
	}
	
}
