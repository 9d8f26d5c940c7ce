/*
 * Keeps the current game's save record, its live Logic.Game and the file name together, moving
 * data between them through SaveHandler's static helpers. CreateNewGame and LoadGame each build a
 * fresh Logic.Game, disposing any previous one, and spread the record into it. SaveGame collects
 * the live state back into the record and writes it. SaveGame needs a successful create or load
 * first, since both fields start null.
 */
using UI;
using UnityEngine;
using Mono;
using static SaveHandler;
using static SettingsManager;

public class SaveManager_Game
{
    private readonly PrefabManager prefabManager;
    private readonly MainUI mainUI;
    private readonly ParticleManager particleManager;
    private readonly SoundManager soundManager;
    private readonly SettingsManager settingsManager;
    private SaveData.Game saveData;
    private Logic.Game game;

    public SaveManager_Game(PrefabManager prefabManager, MainUI mainUI, ParticleManager particleManager, SoundManager soundManager, SettingsManager settingsManager)
    {
        this.prefabManager = prefabManager;
        this.mainUI = mainUI;
        this.particleManager = particleManager;
        this.soundManager = soundManager;
        this.settingsManager = settingsManager;
    }

    public string cuuretSaveFileName { get; private set; }

    public Logic.Game CreateNewGame(string fileName)
    {
        cuuretSaveFileName = fileName;
        // The as cast yields null if the helper returns a different SaveData kind.
        saveData = CreateNewGame<SaveData.Game>(cuuretSaveFileName) as SaveData.Game;
        game?.Dispose();
        game = new Logic.Game(prefabManager, mainUI, particleManager, soundManager, this, settingsManager, true);
        game.CreateNewGame_SetupSaveData(saveData);
        // SpredSaveData runs only after CreateNewGame_SetupSaveData has worked on the same record.
        game.SpredSaveData(saveData);

        // Saving at once writes the freshly set-up state, so the file exists as soon as the game
        // does.
        SaveGame();

        return game;
    }

    public Logic.Game LoadGame(string fileName)
    {
        cuuretSaveFileName = fileName;
        saveData = LoadMain<SaveData.Game>(cuuretSaveFileName) as SaveData.Game;

        // On a failed load the name is cleared, and no game is built or disposed.
        if (saveData == null)
        {
            cuuretSaveFileName = null;
            return null;
        }
        else
        {
            game?.Dispose();
            game = new Logic.Game(prefabManager, mainUI, particleManager, soundManager, this, settingsManager, false);
            game.SpredSaveData(saveData);
            // Writes straight back after loading, so the file on disk takes the current format
            // at once.
            SaveMain(cuuretSaveFileName, saveData);

            return game;
        }
    }

    public void SaveGame()
    {
        game.CollectSaveData(saveData);

        SaveMain(cuuretSaveFileName, saveData);
    }
}
