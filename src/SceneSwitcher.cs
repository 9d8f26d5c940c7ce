/*
 * Tracks the active scene as a SceneTyp. Awake parses the loaded scene's name, falling back to
 * Loading with a warning. Switch records the target, then loads the scene named like the enum
 * member.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcher : MonoBehaviour
{
    public enum SceneTyp
    {
        GetKey,
        Loading,
        SampleScene,
        TitleScreen
    }

    public static SceneTyp current { get; private set; }

    private void Awake()
    {
        var name = SceneManager.GetActiveScene().name;
        if (System.Enum.TryParse(name, out SceneTyp result))
        {
            current = result;
            Debug.Log("currentScene: " + current);
        }
        else
        {
            Debug.LogWarning("Unbekannte Szene: " + name);
            current = SceneTyp.Loading;
        }
    }

    public static void Switch(SceneTyp sceneTyp)
    {
        current = sceneTyp;
        // The enum member's name is used as the scene name, so renaming either one breaks the
        // load.
        SceneManager.LoadScene(sceneTyp.ToString());
    }
}
