/*
 * Plays one-shot UI clips, loaded by name from Resources/Sounds, on the AudioSource of this
 * object. The mute flag lives in PlayerPrefs as 1 or 0 and is read on each play.
 */
using ru.alvivex.core.Managers;
using UnityEngine;

namespace ru.alvivex.core.Sound
{
    /// <summary>
    /// UI sounds from Resources/Sounds, played on the GM object unless muted.
    /// </summary>
    public class SoundManager : MonoBehaviour, IBaseManager
    {
        private const string MutedKey = "SoundMuted";

        private AudioSource _audioSource;

        private void Awake()
        {
            // The AudioSource must already be on the same GameObject when Awake runs.
            _audioSource = GetComponent<AudioSource>();
        }

        public void PlaySoundUI(string soundName)
        {
            if (!GetSoundMuted())
            {
                // The clip is loaded again on every play.
                _audioSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + soundName));
            }
        }

        public bool GetSoundMuted()
        {
            return PlayerPrefs.GetInt(MutedKey, 0) == 1;
        }

        public void SetSoundMuted(bool muted)
        {
            PlayerPrefs.SetInt(MutedKey, muted ? 1 : 0);
            // Saved at once, so the setting survives a crash.
            PlayerPrefs.Save();
        }
    }
}
