/*
 * Holds one game session. It is loaded from the save named saveName when that file exists,
 * otherwise created new, and its stopwatch is then started. Update and UpdateRendering forward the
 * logic and rendering ticks to the game while one is set.
 */
using Unity.VisualScripting;

public class GameManager
{
	private Logic.Game game;
	private UI.MainUI mainUI;
	private PrefabManager prefabManager;
	private SaveManager_Game saveManager;

	public GameManager(UI.MainUI mainUI, PrefabManager prefabManager, Mono.ParticleManager particleManager, Mono.SoundManager soundManager, string saveName, SettingsManager settingsManager)
	{
		saveManager = new SaveManager_Game(prefabManager, mainUI, particleManager, soundManager, settingsManager);

		if (SaveHandler.DoesSaveFileExist<SaveData.Game>(saveName)) this.game = saveManager.LoadGame(saveName);
		else this.game = saveManager.CreateNewGame(saveName);

		this.game.StartStopWatch();
	}

	public void Update()
	{
		game?.UpdateLogic();
	}

	public void UpdateRendering()
	{
		game?.UpdateRendering();
	}
}
