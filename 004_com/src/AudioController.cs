/*
 * Plays clips through a single AudioSource, stopping whatever is playing first so only one clip
 * sounds at a time. A clip can be given directly, by index into Clips or by name.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioController : MonoBehaviour
{
	public AudioSource Source;
	public List<AudioClip> Clips = new List<AudioClip>();

	public void PlayAudioClip(AudioClip clip)
	{
		// The AudioSource component exists because of RequireComponent, but this field must still
		// be assigned; if it is not, nothing plays and nothing is logged.
		if (Source == null)
		{
			return;
		}

		if (Source.isPlaying)
		{
			Source.Stop();
		}

		Source.clip = clip;
		Source.Play();
	}

	/// <summary>
	/// Plays audio clip placed at specific index in array.
	/// </summary>
	/// <param name="clipIndex">Index of the clip within Clips List.</param>
	public void PlayAudioClip(int clipIndex)
	{
		// An index outside Clips throws ArgumentOutOfRangeException from the list indexer.
		PlayAudioClip(Clips[clipIndex]);
	}

	/// <summary>
	/// Plays audio clip with specific Name.
	/// </summary>
	/// <param name="clipName">Name of the clip within Clips List.</param>
	public void PlayAudioClip(string clipName)
	{
		AudioClip clip = null;
		int count = 0;
		for (int i = 0; i < Clips.Count; i++)
		{
			if (Clips[i].name == clipName)
			{
				count += 1;
				clip = Clips[i];
			}
		}

		// The name must match exactly one clip; none or several only log a message and play
		// nothing.
		if (count == 1)
		{
			PlayAudioClip(clip);
		}
		else if (count == 0)
		{
			Debug.Log("There is no clip with the name: " + clipName + " in the provided clip list.");
		}
		else
		{
			Debug.Log("There are multiple clips in the provided list named: " + clipName + ".");
		}
	}
}
