/*
 * Pairs one audio clip with a playback volume that is set in the Inspector and read by other code
 * through read-only properties.
 */
using UnityEngine;

namespace SolraVio
{
    /// <summary>
    /// Manages audioClips
    /// </summary>
    [System.Serializable]
    public class AudioClipHolder
    {
        [SerializeField] 
        AudioClip sound;
        
        [Range(0,1)]
        [SerializeField]
        float volume;
        
        public AudioClip Sound
        {
            get { return sound; }
        }

        public float Volume
        {
            get { return volume; }
        }
    }    
}
