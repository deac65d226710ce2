/*
 * Plays the click sound on this object's AudioSource; getInstance returns whichever instance ran
 * Awake last.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	private static SoundManager _mInstance;
	private AudioSource _audioSource;

	private void Awake(){
		_mInstance = this;
		_audioSource=GetComponent<AudioSource>();
	}
	void Start () {
	}

	public void playButtonClick(){
		_audioSource.Play ();
	}

	public static SoundManager getInstance(){
		return _mInstance;
	}
}
