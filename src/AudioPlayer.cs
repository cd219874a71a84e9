/*
 * Plays clips on a given AudioSource and honours the saved sound-on flag. If the clip or source is
 * missing, it logs an error and plays nothing.
 */
using UnityEngine;

namespace SolraVio
{	
	public class AudioPlayer
	{
		public void PlayOneShot(AudioSource source, AudioClip clip, float volume)
		{
			if (clip == null)
			{
				Debug.LogError("Clip is null");
				return;
			}

			if (source == null)
			{
				Debug.LogError("AudioSource is null");
				return;
			}

			// With sound off this overload still plays the clip, at volume 0.
			source.PlayOneShot(clip, DataPrefsSaver.instance.IsSoundOn ? volume : 0);
		}

		public void PlayOneShot(AudioSource source, AudioClipHolder clipHolder)
		{
			if (clipHolder.Sound == null)
			{
				Debug.LogError("Clip is null");
				return;
			}

			if (source == null)
			{
				Debug.LogError("AudioSource is null");
				return;
			}

			// Unlike the first overload, sound off skips playing and leaves the source's volume as
			// it is.
			if (!DataPrefsSaver.instance.IsSoundOn)
			{
				return;
			}

			source.PlayOneShot(clipHolder.Sound, DataPrefsSaver.instance.IsSoundOn ? clipHolder.Volume : 0);
		}

		public void Play(AudioSource source, AudioClipHolder clipHolder)
		{
			if (clipHolder.Sound == null)
			{
				Debug.LogError("Clip is null");
				return;
			}

			if (source == null)
			{
				Debug.LogError("AudioSource is null");
				return;
			}

			// The clip is assigned before the sound check, so a muted source still holds the new
			// clip.
			source.clip = clipHolder.Sound;

			if (!DataPrefsSaver.instance.IsSoundOn)
			{
				// Muting sets the source's volume to 0 and stops it, so whatever it was already
				// playing is silenced too, not only this clip.
				source.volume = 0;
				source.Stop();
				return;
			}

			source.volume = clipHolder.Volume;
			source.Play();
		}
	}
}
