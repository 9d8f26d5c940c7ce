/*
 * Billboards an icon: each frame it turns to face along the camera-to-icon direction using the
 * camera's up vector, and SetData shows or hides it and moves it.
 */
using UnityEngine;

public class TowerInfoIcon : MonoBehaviour
{
    public Camera cam;

    void Update()
    {
        var myDirToCam = transform.position - cam.transform.position;
        // Looking along the camera-to-icon direction keeps the icon's forward axis in line with
        // the view, and using the camera's up matches the camera's roll.
        transform.rotation = Quaternion.LookRotation(forward: myDirToCam, upwards: cam.transform.up);
    }

    public void SetData(bool isActive, Vector3 position)
    {
        gameObject.SetActive(isActive);
        gameObject.transform.position = position;
    }
}
