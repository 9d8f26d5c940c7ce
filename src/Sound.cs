/*
 * Plays sounds by creating a temporary GameObject with an AudioSource for each Play call, and
 * returns a delegate that stops that one playback. Single picks a clip from a list while avoiding
 * an immediate repeat. IntroBoddyOutro plays an intro, then loops a body clip, and plays an outro
 * when stopped. Each variant keeps a set of its live Player components so MuteAll can reach every
 * playing source, and Play returns null when called again within minDeltaSeconds. Players remove
 * themselves from the set and destroy their GameObject when stopped, and a non-looping Single
 * player does the same once its clip ends.
 */
using System;
using System.Collections.Generic;
using static Mono.SoundManager;
using UnityEngine;
using Random = UnityEngine.Random;


public abstract class Sound
{

    /// <summary>
    /// Incremented on each successful Play. Single decrements it when a player is destroyed.
    /// IntroBoddyOutro decrements it only when the returned stop action has finished the outro.
    /// </summary>
    public int activeSourceCount { get; protected set; }

    // the return value is the action to stop the sound
    public abstract Action Play(Vector3? position = null);
    protected abstract void OnMuteChanged(bool mute);

    public bool IsMuted { get; private set; }
    /// <summary>
    /// The stored flag makes later Play calls start muted, and OnMuteChanged applies it to the
    /// players that are already sounding.
    /// </summary>
    public void MuteAll(bool mute)
    {
        IsMuted = mute;
        OnMuteChanged(mute);
    }

    /// <summary>
    /// Assumes at least one clip. The integer Random.Range excludes its max, so idx lies in
    /// 0..Count-2, and bumping values at or above the last index skips that index. Example with 3
    /// clips and last index 1: 0 stays 0 and 1 becomes 2, so clip 1 never repeats. Because the
    /// stored index starts at 0, the first pick is never clip 0.
    /// </summary>
    private static AudioClip GetRandomSoundClip(List<AudioClip> clips, ref int lastUsedSoundClipIdx)
    {
        if (clips.Count == 1)
        {
            return clips[0];
        }

        var idx = Random.Range(0, clips.Count - 1);
        if (idx >= lastUsedSoundClipIdx)
        {
            idx++;
        }

        lastUsedSoundClipIdx = idx;

        return clips[idx];
    }

    public class Single : Sound
    {
        public SoundData_Singel SoundData { get; }
        /// <summary>
        /// Starting at float.MinValue makes the first Play always pass the minDeltaSeconds check.
        /// </summary>
        float lastPlayedTime = float.MinValue;
        readonly HashSet<Player> currentSounds = new HashSet<Player>();
        private int lastUsedSoundClipIdx;


        public Single(SoundData_Singel soundData)
        {
            SoundData = soundData;
        }

        public override Action Play(Vector3? position = null)
        {

            if (Time.time - lastPlayedTime < SoundData.minDeltaSeconds)
            {
                return null;
            }

            var gameObject = new GameObject("sound");
            var audioSource = gameObject.AddComponent<AudioSource>();
            // A spatialBlend of 1 makes the source fully 3D and 0 makes it 2D. Setting
            // dopplerLevel to 0 removes pitch shift from moving sources.
            audioSource.spatialBlend = SoundData.Is3D ? 1 : 0;
            audioSource.volume = SoundData.Volume;
            audioSource.loop = SoundData.Loop;
            audioSource.clip = GetRandomSoundClip(SoundData.clips, ref lastUsedSoundClipIdx);
            audioSource.dopplerLevel = 0;

            // Without a position the source sits at the world origin, which only matters for 3D
            // sounds.
            audioSource.transform.position = position ?? Vector3.zero;

            if (IsMuted)
            {
                audioSource.mute = true;
            }

            audioSource.Play();

            activeSourceCount++;
            lastPlayedTime = Time.time;

            var player = gameObject.AddComponent<Player>();
            // The decrement callback is handed to the player, which invokes it once from its
            // Destroy.
            player.Bind(audioSource, SoundData, () => activeSourceCount--, this);
            currentSounds.Add(player);


            // Calling the returned action more than once is harmless, because Stop ignores every
            // call after the first.
            return () => { player.Stop(); };
        }
        protected override void OnMuteChanged(bool mute)
        {
            foreach (Player sound in currentSounds) { sound.Mute(mute); }
        }

        class Player : MonoBehaviour
        {

            AudioSource audioSource;
            Single mySinlge;
            SoundData_Singel soundData;

            bool isStoped = false;
            Action onStoped;
            bool isDestroyed = false;

            public void Bind(AudioSource audioSource, SoundData_Singel soundData, Action onStoped, Single mySinlge)
            {
                this.audioSource = audioSource;
                this.soundData = soundData;
                this.onStoped = onStoped;
                this.mySinlge = mySinlge;

                // Starts the timer that ends non-looping sounds. Looping sounds end only through
                // Stop.
                StartCoroutine(DeleyDestroy());
            }

            public void Stop()
            {
                if (!isStoped)
                {
                    isStoped = true;
                    StartCoroutine(FadeOut(Destroy));
                }
            }
            /// <summary>
            /// Both the clip-length timer and the fade from Stop can reach this method. The
            /// isDestroyed guard makes the cleanup and the onStoped decrement run only once.
            /// </summary>
            void Destroy()
            {
                if (!isDestroyed)
                {

                    mySinlge.currentSounds.Remove(this);
                    isDestroyed = true;
                    Destroy(gameObject);
                    onStoped?.Invoke();
                }
            }

            public void Mute(bool mute)
            {
                audioSource.mute = mute;

                if (!mute)
                {
                    // Unmuting restores the configured volume, which a running fade may have
                    // lowered.
                    audioSource.volume = soundData.Volume;
                }
            }

            System.Collections.IEnumerator DeleyDestroy()
            {
                if (!soundData.Loop)
                {
                    yield return new WaitForSeconds(audioSource.clip.length);
                    Destroy();
                }
            }


            System.Collections.IEnumerator FadeOut(Action actionOnDone)
            {
                float elapsedTime = 0f;

                // A zero or negative duration skips the fade and stops at once. Example with
                // duration 0.5 and volume 0.8: after 0.25 s of scaled time the volume is 0.4.
                if (soundData.fadeOutDuration > 0)
                {
                    while (elapsedTime < soundData.fadeOutDuration)
                    {
                        elapsedTime += Time.deltaTime;
                        audioSource.volume = Mathf.Lerp(soundData.Volume, 0, elapsedTime / soundData.fadeOutDuration);
                        yield return null;
                    }
                }

                audioSource.Stop();
                actionOnDone?.Invoke();
            }
        }
    }

    public class IntroBoddyOutro : Sound
    {
        public SoundData_IntroLoopOutro SoundData { get; }
        float lastPlayedTime = float.MinValue;
        readonly HashSet<Player> currentSounds = new HashSet<Player>();
        public IntroBoddyOutro(SoundData_IntroLoopOutro soundData)
        {
            SoundData = soundData;
        }

        public override Action Play(Vector3? position = null)
        {
            if (Time.time - lastPlayedTime < SoundData.minDeltaSeconds)
            {
                return null;
            }

            var gameObject = new GameObject("sound");
            var audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.spatialBlend = SoundData.Is3D ? 1 : 0;
            audioSource.volume = SoundData.Volume;
            // The intro plays once. Looping is switched on only later, for the body clip.
            audioSource.loop = false;
            audioSource.clip = SoundData.clipIntro;
            audioSource.dopplerLevel = 0;


            audioSource.transform.position = position ?? Vector3.zero;

            audioSource.mute = IsMuted;

            audioSource.Play();

            activeSourceCount++;
            lastPlayedTime = Time.time;

            var player = gameObject.AddComponent<Player>();
            player.Bind(audioSource, SoundData, this);
            currentSounds.Add(player);


            // Here the active count is decremented only after the outro completes through this
            // action, not when the object is destroyed by other means.
            return () => { player.Stop(() => { activeSourceCount--; }); };
        }

        protected override void OnMuteChanged(bool mute)
        {
            foreach (Player sound in currentSounds) { sound.Mute(mute); }
        }


        class Player : MonoBehaviour
        {
            AudioSource audioSource;
            SoundData_IntroLoopOutro soundData;
            IntroBoddyOutro myIntroBoddyOutro;
            bool isStoped = false;

            public void Bind(AudioSource audioSource, SoundData_IntroLoopOutro soundData, IntroBoddyOutro myIntroBoddyOutro)
            {
                this.audioSource = audioSource;
                this.soundData = soundData;
                this.myIntroBoddyOutro = myIntroBoddyOutro;

                // Schedules the switch to the body loop for when the intro has played through,
                // measured in scaled time.
                StartCoroutine(PlayLoopDeleayed(soundData.clipIntro.length));
            }

            public void Stop(Action onStoped)
            {
                if (!isStoped)
                {
                    isStoped = true;
                    StartCoroutine(FadeOut(() =>
                    {
                        myIntroBoddyOutro.currentSounds.Remove(this);
                        Destroy(gameObject);
                        onStoped?.Invoke();
                    }));
                }
            }

            public void Mute(bool mute)
            {
                audioSource.mute = mute;
            }


            System.Collections.IEnumerator PlayLoopDeleayed(float delay)
            {

                yield return new WaitForSeconds(delay);

                // If Stop came during the intro, FadeOut has already swapped in the outro, so the
                // switch to the loop is skipped.
                if (!isStoped)
                {

                    audioSource.Stop();
                    audioSource.clip = soundData.clipLoop;
                    audioSource.loop = true;
                    audioSource.Play();
                }
            }


            System.Collections.IEnumerator FadeOut(Action actionOnDone)
            {
                // Despite its name this method does not fade. It cuts the current clip at once,
                // plays the outro a single time and waits for its length.
                audioSource.Stop();

                audioSource.clip = soundData.clipOutro;
                audioSource.loop = false;
                audioSource.Play();
                yield return new WaitForSeconds(soundData.clipOutro.length);

                audioSource.Stop();

                // Runs the callback from Stop, which removes the player from the set, destroys its
                // GameObject and then calls the caller's decrement.
                actionOnDone?.Invoke();
            }
        }
    }
}
