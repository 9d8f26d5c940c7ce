/*
 * Toggles on F11 between windowed mode and exclusive full screen at the display's native
 * resolution, which is read from Display.main on each switch.
 */
using UnityEngine;

public class FullScreenMananger : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F11))
        {
            ToggleFullScreen();
        }
    }

    private void ToggleFullScreen()
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreenMode = FullScreenMode.Windowed;
        }
        else
        {
            int width = Display.main.systemWidth;
            int height = Display.main.systemHeight;
            Screen.SetResolution(width, height, FullScreenMode.ExclusiveFullScreen);
        }
    }
}
