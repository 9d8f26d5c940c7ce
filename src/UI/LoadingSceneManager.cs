/*
 * A fake loading screen that lasts a random time between two scene switches. StartLoading stores
 * the target scene in static fields, picks a random total duration and switches to the loading
 * scene. That scene's Start then shows a random background and normalizes the step table. It then
 * runs two coroutines, one filling the bar step by step and one slowly zooming the image. The
 * first coroutine switches on to the stored scene at the end.
 */
namespace UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class LoadingSceneManager : MonoBehaviour
    {
        [SerializeField] private UIE.LoadingBar LoadingBar;
        [SerializeField] private Image image;
        [SerializeField] private Sprite[] backroungImages;


        private static readonly Vector2 loadGameDuration = new Vector2(15.120000f, 19.430000f);
        private static readonly Vector2 loadMenuDuration = new Vector2(3.910000f,3.560000f);
        private static readonly float loadDurationDebug = 0.2f;
        /// <summary>
        /// Static fields survive the scene change. If StartLoading was never called, the total wait
        /// stays 1 second.
        /// </summary>
        private static float totailWaitDuration = 1;


        private static SceneSwitcher.SceneTyp _nextSceneTyp;


        /// <summary>
        /// Muss aufegrufen werden, wenn man das Loading screen starten will
        /// </summary>
        public static void StartLoading(SceneSwitcher.SceneTyp sceneTyp)
        {
            _nextSceneTyp = sceneTyp;

            // Loading the game scene uses the longer duration range; every other target uses the
            // menu range.
            if (_nextSceneTyp == SceneSwitcher.SceneTyp.SampleScene)
            {
                totailWaitDuration = UnityEngine.Random.Range(loadGameDuration.x, loadGameDuration.y);
            }
            else
            {
                totailWaitDuration = UnityEngine.Random.Range(loadMenuDuration.x, loadMenuDuration.y);
            }

            SceneSwitcher.Switch(SceneSwitcher.SceneTyp.Loading);
        }



        private void Start()
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
            // come up.
            image.sprite = backroungImages[UnityEngine.Random.Range(0, backroungImages.Length)];

            Normiere();
            StartCoroutine(SimulateLoading());
            StartCoroutine(AnimateImageScale());
        }

        private void SetBar(float p)
        {
            LoadingBar.Progress = p;
        }


        /// <summary>
        /// das array ist quasi eine verhältniss tabelle aus balken länge und wie lange er braucht, 
        /// 
        /// damit man die tabelle einfach verstehen kann, muss ich erst noch normieren, indem ich die werte durch die summe der werte durch tailt
        /// </summary>
        private void Normiere()
        {
            // Divides each column by its sum so that each column adds up to 1. With the table
            // below, column 0 sums to 71 and column 1 to 77, so the first step waits 3/71 of the
            // total time and moves the bar by 7/77. Running it a second time would leave the
            // values unchanged.
            int loadingStepCount = loadingSteps.GetLength(0);

            float colunmSum1 = 0;
            float colunmSum2 = 0;

            for (int i = 0; i < loadingStepCount; i++)
            {
                colunmSum1 += loadingSteps[i, 0];
                colunmSum2 += loadingSteps[i, 1];
            }


            for (int i = 0; i < loadingStepCount; i++)
            {
                loadingSteps[i, 0] /= colunmSum1;
                loadingSteps[i, 1] /= colunmSum2;
            }
        }





        /// <summary>
        /// t grows by a tenth of each frame's time, so the zoom from 1 to 1.05 takes about ten
        /// seconds. After that the clamp holds t at 1 and the scale stays at 1.05 while the loop
        /// keeps running.
        /// </summary>
        private IEnumerator AnimateImageScale()
        {
            float imageScaleStart = 1;
            float imageScaleEnd = 1.05f;
            
            
            float t = 0f;

            Vector3 startScale = Vector3.one * imageScaleStart;
            Vector3 targetScale = Vector3.one * imageScaleEnd;

            while (true)
            {
                t += Time.deltaTime /10;

                // Skaliere den Wert von 'value' zwischen den beiden Zahlen mit SmoothStep
                float lerpedValue = Mathf.SmoothStep(imageScaleStart, imageScaleEnd, Mathf.Clamp01(t));

                image.transform.localScale = Vector3.one* lerpedValue;

                yield return null;
            }
        }

        /// <summary>
        /// machen den eigentlichen ladevorgang
        /// </summary>
        private IEnumerator SimulateLoading()
        {
            // The bar jumps to the end of a step first and then waits that step's share of the
            // total time. The final SetBar(1) covers rounding in the summed shares, and the
            // one-frame yield lets the full bar show before the scene changes.
            float pro = 0;
            for (int i = 0; i < loadingSteps.GetLength(0); i++)
            {
                pro += loadingSteps[i, 1];
                SetBar(pro);
                yield return new WaitForSeconds( loadingSteps[i, 0] *totailWaitDuration);
            }
            SetBar(1);
            yield return null;

            SceneSwitcher.Switch(_nextSceneTyp);
        }

        /// <summary>
        /// Each row is {share of the waiting time, share of the bar length}; both are raw weights
        /// until Normiere divides them.
        /// </summary>
        private float[,] loadingSteps = new float[,]
        {
            {3, 7},
            { 1, 4},
            { 6, 2},
            { 9, 5},
            { 2, 8},
            { 7, 3},
            { 4, 1},
            { 5, 9},
            { 6, 6},
            { 8, 2},
            { 3, 5},
            { 1, 7},
            { 9, 4},
            { 2, 6},
            { 5, 8}
        };
    }
}
