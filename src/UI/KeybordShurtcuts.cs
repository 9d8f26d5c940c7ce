/*
 * Keyboard-shortcut help panel whose IsOpen mirrors the panel's active state. Open and Close set
 * both, and ConnectToGame opens the panel automatically when the tutorial setting is on.
 */
using UnityEngine;

namespace UI
{
    public class KeybordShurtcuts : MonoBehaviour
    {
        [SerializeField] private GameObject mainObjPannel;
    
        // ------------------------------------------------------------

        public bool IsOpen { get; private set; }

        public void ConnectToGame(SettingsManager settingsManager)
        {
            if (settingsManager.ShowTutorial)
            {
                Open();
            }
        }

        public void Open()
        {
            IsOpen = true;
            mainObjPannel.SetActive(true);
        }
        
        public void Close()
        {
            IsOpen = false;
            mainObjPannel.SetActive(false);
        }
    }
}
