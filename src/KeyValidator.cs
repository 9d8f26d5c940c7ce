/*
 * Gates startup on a key fetched from the server. Start hides the message, requests the key text
 * and separately pings a counter endpoint, logging its reply. A matching key loads the title
 * screen. Anything else, including a failed request, shows the message and schedules one retry
 * three seconds later, repeating until the key matches.
 */
using UnityEngine;
using UI;

public class KeyValidator : MonoBehaviour
{
    [SerializeField] private GameObject obj_text;

    private void Start()
    {
        obj_text.SetActive(false);
        GetKey();

        IncrematAppOpenCount();
    }

    private void IncrematAppOpenCount()
    {
        void CallBack(string s, bool sucess)
        {
            Debug.Log(s);
        }

        API_Manager.GET_String("PHP/demo/increment_demo_counter.php", CallBack, true);
    }

    private void GetKey()
    {
        string expectedKey = "DEMO_KEY_PLACEHOLDER";
        API_Manager.GET_String("keyDemo.txt", (string key, bool sucess) =>
        {
            if (sucess && key == expectedKey)
            {
                Debug.Log("key found!");
                LoadingSceneManager.StartLoading(SceneSwitcher.SceneTyp.TitleScreen);
            }
            else
            {
                Debug.Log("key not found");
                // Each failure starts exactly one delayed retry, so only one retry chain is
                // pending at a time.
                StartCoroutine(RetryGetKeyAfterDelay());
                obj_text.SetActive(true);
            }
        }, true);
    }

    private System.Collections.IEnumerator RetryGetKeyAfterDelay()
    {
        yield return new WaitForSeconds(3f);
        GetKey();
    }
}
