/*
 * Connects an in-game settings panel to a SettingsManager. ConnectToGame stores the manager,
 * routes each wired control's change callback to a setter on it, fills the shadow switcher with
 * localized level texts and then closes the panel. Opening the panel reloads every wired control
 * from the manager's current values. Closing it invokes the callback given at open and then drops
 * it. ConnectToGame must run first, because the handlers and LoadUpUi read settingsManager.
 */
using System.Linq;
using SO;
using UnityEngine;

namespace UI
{
    public class IngameSettings : MonoBehaviour
    {
        [SerializeField] GameObject objMainPannel;

        [SerializeField] UIP_Switcher switcher_shadow;
        [SerializeField] UIP_Toggle toggle_bloom;
        [SerializeField] UIP_Toggle toggle_showTutorial;

        [SerializeField] UIP_Toggle toggle_dof;
        [SerializeField] UIP_Toggle toggle_ao;

        [SerializeField] UIP_Toggle toggle_SoundEffects;
        [SerializeField] UIP_Toggle toggle_Music;

        [SerializeField] UIP_Switcher switcher_antialiasing;

        SettingsManager settingsManager;

        /// <summary>
        /// Callback passed to MainOpenUi. It runs on the next close and is then cleared, so a
        /// second close calls nothing.
        /// </summary>
        System.Action onClose;

        public void ConnectToGame(SettingsManager settingsManager)
        {
            this.settingsManager = settingsManager;


            switcher_shadow.Action_onChange = OnShadowChanges;
            toggle_bloom.Action_onChange = OnBloomChanges;
            toggle_showTutorial.Action_onChange = OnShowTutorialChanges;
            toggle_ao.Action_onChange = OnAOChanges;

            toggle_SoundEffects.Action_onChange = OnChange_SoundEffect;
            toggle_Music.Action_onChange = OnChange_Music;



            // The labels follow the order Enum.GetValues returns the levels, and OnShadowChanges
            // casts the switcher index straight back to ShadowLevel. The pairing therefore holds
            // while the levels are numbered 0, 1, 2 in that order.
            var shadowTexts = System.Enum.GetValues(typeof(SettingsManager.ShadowLevel))
                                             .Cast<SettingsManager.ShadowLevel>()
                                             .Select(level => Sprache.LanguageManager.To.GetShadowLevelText(level)) // Custom-Zuordnung
                                             .ToArray();
            switcher_shadow.SetValues(shadowTexts);

            // onClose is still null at this point, so connecting only hides the panel and calls no
            // close callback.
            CloseUi();
        }

        public void MainOpenUi(System.Action onClose)
        {
            ToggleUi(true, onClose);
        }
        public void CloseUi()
        {
            ToggleUi(false, null);
        }
        void ToggleUi(bool open, System.Action onClose)
        {
            if (open)
            {
                // Only opening replaces the callback. The null that CloseUi passes is ignored
                // here.
                this.onClose = onClose;
            }

            objMainPannel.SetActive(open);
            if (open)
            {
                LoadUpUi();
            }

            if (!open)
            {
                this.onClose?.Invoke();
                this.onClose = null;
            }

        }
        void OnShadowChanges(int idx)
        {
            settingsManager.SetShadows((SettingsManager.ShadowLevel)idx);
        }
        void OnBloomChanges(bool on)
        {
            settingsManager.SetBloom(on);
        }
        void OnAOChanges(bool on)
        {
            settingsManager.SetAmbientOcclusion(on);
        }
        void OnShowTutorialChanges(bool on)
        {
            settingsManager.Set_ShowTutorial(on);
        }
        void OnChange_SoundEffect(bool on)
        {
            // The toggle means sound on, but the manager stores mutes, hence the negation: toggle
            // on passes mute false.
            settingsManager.Set_MuteSoundCategory(Mono.SoundManager.SoundCategory.SoundEffekt, !on);
        }
        void OnChange_Music(bool on)
        {
            settingsManager.Set_MuteSoundCategory(Mono.SoundManager.SoundCategory.Music, !on);
        }

        void LoadUpUi()
        {
            switcher_shadow.Set((int)settingsManager.Shadow);
            toggle_bloom.Set(settingsManager.Bloom);
            toggle_ao.Set(settingsManager.AmbientOcclusion);
            toggle_showTutorial.Set(settingsManager.ShowTutorial);

            // A category counts as on when it is absent from MutedSoundCategories.
            toggle_SoundEffects.Set(!settingsManager.MutedSoundCategories.Contains(Mono.SoundManager.SoundCategory.SoundEffekt));
            toggle_Music.Set(!settingsManager.MutedSoundCategories.Contains(Mono.SoundManager.SoundCategory.Music));
        }

    }
}
