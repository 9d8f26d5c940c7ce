/*
 * Defines an axis-aligned rectangle on the XZ plane by two corner transforms, which may be placed
 * in any order because both methods sort each axis into min and max. GetRect returns these bounds,
 * and OnDrawGizmos draws the same outline in the editor at this object's height.
 */
using UnityEngine;
    
public class Gizmos_Rect : MonoBehaviour
{
    public Transform p1;
    public Transform p2;
    
    public Get.Rectangle GetRect()
    {
        // Berechne minimale und maximale Koordinaten
        float xMin = Mathf.Min(p1.position.x, p2.position.x);
        float zMin = Mathf.Min(p1.position.z, p2.position.z);
        float xMax = Mathf.Max(p1.position.x, p2.position.x);
        float zMax = Mathf.Max(p1.position.z, p2.position.z);

        // Arguments go in the order xMin, zMin, xMax, zMax; the corners' Y values play no part.
        return new Get.Rectangle(xMin, zMin, xMax, zMax);
    }

    private void OnDrawGizmos() {
     
        // Unassigned transforms skip drawing instead of throwing while the scene is being edited.
        if (p1 != null && p2 != null) {
            // Berechne minimale und maximale Koordinaten
            float xMin = Mathf.Min(p1.position.x, p2.position.x);
            float zMin = Mathf.Min(p1.position.z, p2.position.z);
            float xMax = Mathf.Max(p1.position.x, p2.position.x);
            float zMax = Mathf.Max(p1.position.z, p2.position.z);

            // Erstelle die vier Ecken des Rechtecks
            Vector3 leftBottom = new Vector3(xMin, this.transform.position.y, zMin);
            Vector3 leftTop = new Vector3(xMin, this.transform.position.y, zMax);
            Vector3 rightTop = new Vector3(xMax, this.transform.position.y, zMax);
            Vector3 rightBottom = new Vector3(xMax, this.transform.position.y, zMin);

            // Zeichne das Rechteck
            Gizmos.DrawLine(leftBottom, leftTop);
            Gizmos.DrawLine(leftTop, rightTop);
            Gizmos.DrawLine(rightTop, rightBottom);
            Gizmos.DrawLine(rightBottom, leftBottom);
        }
    }
}
