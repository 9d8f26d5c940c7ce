/*
 * Scene entry point. Start builds the SettingsManager first, because the GameManager and both UI
 * hookups take it, then builds the GameManager with the save name from DataCarrier. Each frame,
 * Update advances game logic, then rendering, then the UI, in that order.
 */
using UI;
using UnityEngine;
using Sprache;
using static SettingsManager;
using Mono;

public class Master : MonoBehaviour
{
    [SerializeField] private MainUI mainUI;
    [SerializeField] private PrefabManager prefabManager;
    [SerializeField] private UI.PrefabManager prefabManagerUI;
    [SerializeField] private ParticleManager particleManager;
    [SerializeField] private SoundManager soundManager;

    private GameManager gameManager;
    private SettingsManager settingsManager;

    /// <summary>
    /// Being const, these flags are compiled into every place that uses them, so changing one needs
    /// a rebuild.
    /// </summary>
    public const bool isTrailerModeActive = false;
    public const bool isDebugModeActive = false;
    public const bool isDemoModeActive = true;


    private void Start()
    {
        settingsManager = new SettingsManager(prefabManager, prefabManagerUI);
        string saveName = DataCarrier.saveName;
        gameManager = new GameManager(mainUI, prefabManager, particleManager, soundManager, saveName, settingsManager);

        mainUI.IngameSettings.ConnectToGame(settingsManager);
        mainUI.keybordShurtcuts.ConnectToGame(settingsManager);
    }

    private void Update()
    {
        gameManager.Update();
        gameManager.UpdateRendering();
        mainUI.MyUpdate();
    }
}
