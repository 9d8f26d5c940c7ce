/*
 * Holds an inspector camera and a ray-to-cells helper field, with no behaviour of its own.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    Get.Vector.RayToCells rayToCellsHandler;

    public Camera cam;
}
