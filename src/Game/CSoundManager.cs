/*
 * Two AudioSource components are added to the owner at construction: one holds the music and the
 * other plays short sounds. The music is loaded from Resources by name, and delayed sounds run as
 * coroutines on a caller's MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    // The sounds and the music. The music plays on the GameController's own source, the clips from Resources
    // by name.
    public class CSoundManager
    {
        private readonly AudioSource _music;
        private readonly AudioSource _sounds;

        public CSoundManager(GameObject owner)
        {
            // Both sources are separate components on the same owner, so replacing and playing the
            // music clip never cuts off sounds playing on _sounds.
            _music = AttachSfxAudioSource(owner);
            _sounds = AttachSfxAudioSource(owner);
        }

        public void PlayOneShotSound(AudioClip clip)
        {
            // PlayOneShot lets several clips overlap on the one source without changing its clip.
            _sounds.PlayOneShot(clip);
        }

        public AudioSource AttachSfxAudioSource(GameObject go)
        {
            return go.AddComponent<AudioSource>();
        }

        public void StartMusicClip(string clipName)
        {
            // The `as` cast leaves the clip null when the loaded asset is not an AudioClip.
            _music.clip = Resources.Load(clipName) as AudioClip;
            _music.Play();
        }

        public void StartSound(MonoBehaviour owner, AudioSource source, AudioClip clip, float delay)
        {
            // The coroutine belongs to the owner, so it stops if the owner is disabled or
            // destroyed before the delay ends.
            owner.StartCoroutine(PlayLater(source, clip, delay));
        }

        private static IEnumerator PlayLater(AudioSource source, AudioClip clip, float delay)
        {
            yield return new WaitForSeconds(delay);
            // The clip is set only after the wait, so the source keeps its current clip until
            // then.
            source.clip = clip;
            source.Play();
        }
    }
}
