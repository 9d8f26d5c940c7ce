/*
 * Holds a radius set in the editor and draws it as a wire sphere gizmo at the object's position in
 * the scene view.
 */
using UnityEngine;

public class Gui_ColliderPoint : MonoBehaviour
{
    [SerializeField] float radius;

    public float Radius => radius;

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }
}
