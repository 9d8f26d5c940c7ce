/*
 * Maps each SoundType to a Sound object built from the two inspector lists, and plays it on
 * request. Awake first scales every configured volume by the loudest one, then builds the
 * dictionary. PlaySound and MuteAllSoundsByKategory only read that dictionary, so they rely on
 * Awake having run. The Sound objects report activeSourceCount, which the manager sums and also
 * uses to stop gold pickups from overlapping.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace Mono
{
    public class SoundManager : MonoBehaviour
    {
        private SettingsManager settingsManager;

        [SerializeField]
        private List<SoundData_IntroLoopOutro> soundData_IntroLoopOutro;

        [SerializeField]
        private List<SoundData_Singel> soundData_Singel;

        /// <summary>
        /// Sums activeSourceCount over the Sound objects in the dictionary, so an entry replaced by
        /// a later one with the same type is not counted.
        /// </summary>
        public int GetActveAudioCount => sounds.Values.Sum(x => x.activeSourceCount);

        [Serializable]
        public struct SoundData_IntroLoopOutro
        {
            public AudioClip clipIntro;
            public AudioClip clipLoop;
            public AudioClip clipOutro;
            public SoundType soundType;
            public SoundCategory soundCategory;
            public float Volume;                    //totall Max
            public bool Is3D;
            public float minDeltaSeconds;
        }

        [Serializable]
        public struct SoundData_Singel
        {
            public List<AudioClip> clips;
            public SoundType soundType;
            public SoundCategory soundCategory;
            public float Volume;
            public bool Loop;
            public bool Is3D;
            public float minDeltaSeconds;
            public float fadeOutDuration;
        }
        //Alle verfügbaren typen, wobei Enemy und turm klar

        public enum SoundType
        {
            EnemyGetHitByBullet,

            Weapon_Sniper_Shot,

            Weapon_ShotGunVerti_Shot,

            Weapon_Smelter_Beam,

            Weapon_Flammenwerfer_Feuer,

            Weapon_ChracleBomber_Feuer,
            Weapon_ChracleBomber_Explos,

            Weapon_GlueGun_feuer,

            SchockWave_Feuer,

            BuildingTakeDemage,
            BuildingDestroyed,
            PlaceBuilding,
            StartBuildingHoverMode,

            LoseWave,
            ColectGold,
            InGameSong,
            WinWave,

            CollectScrapMetall,
            GetBigCristall,

            NexusConfettiBlast,
        }

        /// <summary>
        /// zur unterscheidung des Settings.
        /// SoundEffekt geht in jeden posiotionalen Sound. Music darf immer 2D sein
        /// </summary>
        public enum SoundCategory
        {
            SoundEffekt,
            Music,
        }
        //Das Dictionary, in dem alle soundtypen von oben gemapped werden.


        private Dictionary<SoundType, Sound> sounds = new Dictionary<SoundType, Sound>();

        void Awake()
        {
            // The volumes are normalised before the Sound objects are built, because Sound copies
            // the structs.
            NomireVolumen();
            InitializeSounds();
        }

        /// <summary>
        /// Divides every volume by the largest one across both lists, so the loudest sound ends at
        /// 1 and the others keep their ratio. Example: volumes 0.5 and 2 become 0.25 and 1.
        /// </summary>
        private void NomireVolumen()
        {
            float largestVolumen = 0;

            foreach (var item in soundData_IntroLoopOutro)
            {
                float vol = item.Volume;

                if (largestVolumen < vol) largestVolumen = vol;
            }

            foreach (var item in soundData_Singel)
            {
                float vol = item.Volume;

                if (largestVolumen < vol) largestVolumen = vol;
            }

            // With empty lists, or every volume at zero or below, the division is skipped and the
            // values stay as configured.
            if (largestVolumen == 0)
            {
                Debug.LogWarning("Es gibt keine sounds");
                return;
            }


            for (int i = 0; i < soundData_IntroLoopOutro.Count; i++)
            {
                // The list indexer returns a copy of the struct, so the changed copy has to be
                // written back. Changing item alone would be lost.
                var item  = soundData_IntroLoopOutro[i];
                item.Volume /= largestVolumen;

                soundData_IntroLoopOutro[i] = item;
            }

            for (int i = 0; i < soundData_Singel.Count; i++)
            {
                var item = soundData_Singel[i];
                item.Volume /= largestVolumen;

                soundData_Singel[i] = item;
            }
        }

        /// <param name="category">in welcher Mixerkategorie der sound liegen soll</param>
        /// <param name="mute">über das Settings dem SoundManager mitteilen.</param>
        public void MuteAllSoundsByKategory(SoundCategory category, bool mute)
        {
            // Only the two known Sound subclasses are checked; any other kind stays unmatched and
            // keeps its mute state.
            foreach (var sound in sounds.Values)
            {
                // Prüfen, ob der Sound die gewünschte Kategorie hat
                bool isSoundCategoryMatched = false;

                if (sound is Sound.Single singleSound)
                {
                    isSoundCategoryMatched = singleSound.SoundData.soundCategory == category;
                }
                else if (sound is Sound.IntroBoddyOutro introBoddyOutroSound)
                {
                    isSoundCategoryMatched = introBoddyOutroSound.SoundData.soundCategory == category;
                }

                // Wenn der Sound der gewünschten Kategorie entspricht, den Mute-Status setzen
                if (isSoundCategoryMatched)
                {
                    sound.MuteAll(mute);
                }
            }
        }

        /// <summary>
        /// Entries are stored by soundType, so a later entry with the same type replaces an earlier
        /// one. A single-clip entry also replaces an intro-loop-outro entry of the same type,
        /// because its list is read second.
        /// </summary>
        private void InitializeSounds()
        {
            foreach (var item in soundData_IntroLoopOutro)
            {
                Sound sound = new Sound.IntroBoddyOutro(item);
                sounds[item.soundType] = sound;
            }

            foreach (var item in soundData_Singel)
            {
                Sound sound = new Sound.Single(item);
                sounds[item.soundType] = sound;
            }
        }

        /// <summary>
        /// Returns whatever Sound.Play gives back for the optional position. It returns null while
        /// a gold sound is still playing, and throws for a type that has no entry.
        /// </summary>
        public Action PlaySound(SoundType soundType, Vector3? position = null)
        {
            if (sounds.TryGetValue(soundType, out Sound sound))
            {
                // Gold nicht mehrfach gleichzeitig abspielen
                if (soundType == SoundType.ColectGold && sound.activeSourceCount > 0)
                    return null;

                return sound.Play(position);
            }

            throw new Exception($"Sound mit dem Typ '{soundType}' existiert nicht.");
        }
    }
}
