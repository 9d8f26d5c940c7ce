using UnityEngine;

namespace Player
{
    /// <summary>
    /// One builder per scene: what the scene file held in the editor, beyond what the fill gives.
    /// </summary>
    public static partial class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene(SceneSwitcher.SceneTyp.GetKey.ToString(), GetKey);
            Host.RegisterScene(SceneSwitcher.SceneTyp.Loading.ToString(), Loading);
            Host.RegisterScene(SceneSwitcher.SceneTyp.TitleScreen.ToString(), TitleScreen);
            Host.RegisterScene(SceneSwitcher.SceneTyp.SampleScene.ToString(), SampleScene);
        }

        private static void GetKey()
        {
            var keyValidator = Wire.New<KeyValidator>("KeyValidator");
            keyValidator.Set("obj_text", new GameObject("txt_keyNotFound"));
            Wire.New<API_Manager>("API_Manager");
            Wire.New<FullScreenMananger>("FullScreenMananger");
            Wire.New<SceneSwitcher>("SceneSwitcher");
        }

        private static void Loading()
        {
            var loadingSceneManager = Wire.New<UI.LoadingSceneManager>("LoadingSceneManager");
            loadingSceneManager.Set("backroungImages", new[] { new Sprite() });
            Wire.New<SceneSwitcher>("SceneSwitcher");
        }
    }
}
