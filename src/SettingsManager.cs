/*
 * Holds the user's graphics, tutorial and sound-mute settings, applies them to post-processing
 * effects, Unity quality settings and the sound manager, and persists them through SaveHandler.
 * The constructor first looks up the effects on the PrefabManager's post-process volume, then
 * loads or creates the saved data, then LoadUp pushes every stored value through the public
 * setters. Each setter changes the live effect, stores the value in saveData and calls Save. Save
 * restarts a short realtime-delayed coroutine, so a burst of changes produces one write. That
 * coroutine runs on prefabManager, so prefabManager has to be a MonoBehaviour.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using static SaveData;
using System.Collections.Generic;
using static Mono.SoundManager;
using System.Linq;

public class SettingsManager
{
    PrefabManager prefabManager;
    UI.PrefabManager prefabManagerUI;

    // -------- Post-Processing --------
    AmbientOcclusion ambientOcclusion;
    Bloom bloom;
    DepthOfField depthOfField;
    PostProcessVolume postProcessVolume;

    // -------- persitent Settings --------
    const float SAVE_DELAY = 0.1f;
    /// <summary>
    /// Holds the pending delayed save. It is non-null while a save is waiting and is set back to
    /// null once the write has happened.
    /// </summary>
    Coroutine saveCoroutine;
    const string fileName = "settings";
    Settings saveData;
    public bool AmbientOcclusion => saveData.ambientOcclusion;
    public bool Bloom => saveData.bloom;
    /// <summary>
    /// Each level maps to a fixed pair of Unity shadow quality and shadow resolution in SetShadows,
    /// and the level itself is what gets stored.
    /// </summary>
    public enum ShadowLevel { Off, Low, Medium, High, VeryHigh }
    public ShadowLevel Shadow => saveData.shadowLevel;
    public bool ShowTutorial => saveData.showTutorial;
    public IEnumerable<SoundCategory> MutedSoundCategories => saveData.mutedSoundCetegories;




    // Ctor

    public SettingsManager(PrefabManager prefabManager, UI.PrefabManager prefabManagerUI)
    {
        this.prefabManager = prefabManager; // wichtig, muss von MonoBehavior sein damit Coroutine starten kann
        this.prefabManagerUI = prefabManagerUI;

        // The order matters. LoadUp calls SetAmbientOcclusion and SetBloom, which throw if the
        // effect references have not been looked up yet.
        InitPostProcessing();   // Stelle sicher, dass die Referenzen gesetzt sind
        Load();                 // Lade gespeicherte Einstellungen
    }

    // ------ persistence ------
    void Load()
    {
        // The result is cast with as, so both a missing save and an object of another type end up
        // as null and fall back to Reset.
        saveData = SaveHandler.LoadMain<Settings>(fileName) as Settings;
        if (saveData == null)
        {
            Reset();
        }

        // Ensure non-null to avoid NRE in LoadUp()
        if (saveData.mutedSoundCetegories == null)
        {
            saveData.mutedSoundCetegories = new List<SoundCategory>();
        }

        // LoadUp goes through the setters, so loading itself schedules one debounced save of the
        // data just loaded.
        LoadUp();               // Wende geladene Einstellungen an
    }

    void Save()
    {
        // Stopping the previous coroutine debounces saving. For example, LoadUp calls five or more
        // setters in the same frame, and only the last coroutine survives to write once after
        // SAVE_DELAY.
        if (saveCoroutine != null) { prefabManager.StopCoroutine(saveCoroutine); }
        saveCoroutine = prefabManager.StartCoroutine(IESave());
    }

    public void Reset()
    {
        // Only replaces saveData with a fresh Settings object. It neither applies the values to
        // the effects nor schedules a save.
        saveData = SaveHandler.CreateNewGame<Settings>(fileName) as Settings;
    }


    // ------ Individuelle Einstellungen ------
    void LoadUp()
    {
        SetAmbientOcclusion(saveData.ambientOcclusion);
        SetBloom(saveData.bloom);
        SetShadows(saveData.shadowLevel);
        Set_ShowTutorial(saveData.showTutorial);

        // Iterate over all sound categories
        for (int i = 0; i < System.Enum.GetValues(typeof(SoundCategory)).Length; i++)
        {
            var category = (SoundCategory)i;
            var on = MutedSoundCategories.Contains(category);
            // Passes each category's current muted state back into the setter. The list stays
            // unchanged, because Add skips duplicates and removing an absent entry does nothing,
            // but the sound manager gets synced.
            Set_MuteSoundCategory(category, on);
        }

    }

    // -------- Initalize PostProcessing --------

    void InitPostProcessing()
    {
        // Any failure is only logged, so construction goes on with null effect fields. The
        // SetAmbientOcclusion call in LoadUp then throws.
        try
        {
            if (prefabManager == null)
            {
                throw new System.Exception("PrefabManager ist null.");
            }

            // postProcessVolume holen
            postProcessVolume = prefabManager.postProcessVolume;
            if (postProcessVolume == null)
            {
                throw new System.Exception("PostProcessVolume ist null.");
            }

            // Prüfen, ob das Profil vorhanden ist
            PostProcessProfile profile = postProcessVolume.profile;
            if (profile == null)
            {
                throw new System.Exception("PostProcessProfile ist null.");
            }

            // Einzelne Effekte holen und prüfen
            if (!profile.TryGetSettings(out ambientOcclusion))
            {
                throw new System.Exception("Ambient Occlusion fehlt im PostProcessProfile.");
            }

            if (!profile.TryGetSettings(out bloom))
            {
                throw new System.Exception("Bloom fehlt im PostProcessProfile.");
            }

            if (!profile.TryGetSettings(out depthOfField))
            {
                throw new System.Exception("Depth of Field fehlt im PostProcessProfile.");
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("InitPostProcessing fehlgeschlagen: " + ex.Message);
        }
    }



    // -------- Ambient Occlusion --------
    public void SetAmbientOcclusion(bool on)
    {
        if (ambientOcclusion == null)
        {
            throw new System.Exception("Ambient Occlusion nicht initialisiert.");
        }

        // Sets the effect's enabled override on the volume's profile, which switches the effect on
        // or off at runtime.
        ambientOcclusion.enabled.value = on;
        saveData.ambientOcclusion = on;
        Save();
    }



    // -------- Bloom --------
    public void SetBloom(bool on)
    {
        if (bloom == null)
        {
            throw new System.Exception("Bloom nicht initialisiert.");
        }
        bloom.enabled.value = on;
        saveData.bloom = on;
        Save();
    }



    // -------- Shadows --------

    // set quality level
    public void SetShadows(ShadowLevel lvl)
    {
        ShadowQuality q;
        ShadowResolution r;

        // Off still sets a resolution because both variables must be assigned, and Unity does not
        // use the resolution while shadows are disabled. Example: Medium gives HardOnly at Medium
        // resolution. The final else is reachable only with a value cast from an out-of-range
        // integer.
        if (lvl == ShadowLevel.Off) { q = ShadowQuality.Disable; r = ShadowResolution.Low; }
        else if (lvl == ShadowLevel.Low) { q = ShadowQuality.HardOnly; r = ShadowResolution.Low; }
        else if (lvl == ShadowLevel.Medium) { q = ShadowQuality.HardOnly; r = ShadowResolution.Medium; }
        else if (lvl == ShadowLevel.High) { q = ShadowQuality.All; r = ShadowResolution.High; }
        else if (lvl == ShadowLevel.VeryHigh) { q = ShadowQuality.All; r = ShadowResolution.VeryHigh; }
        else { throw new System.Exception("Unbekanntes Schattenlevel: " + lvl.ToString()); }

        QualitySettings.shadows = q;
        QualitySettings.shadowResolution = r;
        saveData.shadowLevel = lvl;
        Save();
    }

    // ------ DevMode ------

    public void Set_ShowTutorial(bool on) { saveData.showTutorial = on; Save(); }


    // ------ Sound ------

    public void Set_MuteSoundCategory(SoundCategory category, bool on)
    {
        var mutedCategories = saveData.mutedSoundCetegories;

        if (on)
        {
            // The Contains check keeps the list free of duplicates, so a single Remove fully
            // unmutes a category.
            if (!mutedCategories.Contains(category)) { mutedCategories.Add(category); }
        }
        else
        {
            mutedCategories.Remove(category);
        }
        // The sound manager is informed on every call, even when the list did not change.
        prefabManagerUI.SoundManager.MuteAllSoundsByKategory(category, on);

        Save();
    }



    // ------ Saving ------

    ///<summary>Save after some time to avoid saving repeatedly</summary>
    System.Collections.IEnumerator IESave()
    {
        // Realtime waiting lets the save still run while Time.timeScale is 0, for example in a
        // paused game.
        yield return new WaitForSecondsRealtime(SAVE_DELAY);
        SaveHandler.SaveMain(fileName, saveData);
        saveCoroutine = null;
    }


}
