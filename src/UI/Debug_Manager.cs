/*
 * Debug panel that starts hidden. Its coroutine counts the frames that pass during each one-second
 * wait and writes the rounded frames per second into the info text.
 */
namespace UI
{
    using System.Collections;
    using System.Collections.Generic;
    using TMPro;
    using UnityEngine;

    public class Debug_Manager : MonoBehaviour
    {
        [SerializeField] private GameObject objMainPannel;
        [SerializeField] private TMP_Text txt_info;

        bool isUiOpen;
        Coroutine updateRoutine;

        private void Start()
        {
            isUiOpen = false;
            objMainPannel.SetActive(false);
        }

        private void Update()
        {
        }

        private IEnumerator UpdateDebugInfo()
        {
            while (true)
            {
                int startFrameCount = Time.frameCount;
                float startTime = Time.time;

                // Wartezeit von 1 Sekunde
                yield return new WaitForSeconds(1f);

                // Measured over the time that actually passed rather than exactly one second.
                // Example: 58 frames in 1.01 s gives 57.4, which rounds to 57 FPS.
                int frameCount = Time.frameCount - startFrameCount;
                float elapsedTime = Time.time - startTime;

                int fps = Mathf.RoundToInt(frameCount / elapsedTime);

                txt_info.text = fps + " FPS\n";
            }
        }
    }
}
