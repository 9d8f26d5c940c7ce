/*
 * Keeps the visual transform of a grid object in step with the grid state of the PlacabledObject
 * on the same GameObject, and draws its ground markings. Init builds a child whose scale cancels
 * the parent's, holding an occupied-tile background and four corner markers sized from the
 * object's footprint. SetUnderground then shows the tile, the corners or neither. Each frame,
 * Update moves rotation and position toward the hover values while hovering and toward the placed
 * values otherwise. Init must run before Update or SetUnderground, because it assigns placedObject
 * and the marker objects those methods read.
 */
using UnityEngine;
namespace Logic
{
    public class PlacableObjectAnimation : MonoBehaviour
    {
        public enum UndergroundTyp
        {
            None,
            Occupied,
            MySpace
        }

        private PlacabledObject placedObject;
        private GameObject obj_Background_Occupied;
        /// <summary>
        /// Corner markers; Init places indices 0 to 3 explicitly, at the (+x,+z), (+x,-z), (-x,-z)
        /// and (-x,+z) corners.
        /// </summary>
        private GameObject[] obj_Background_Corners = new GameObject[4];

        #region Init
        public void Init(PrefabManager prefabManager)
        {
            placedObject = GetComponent<PlacabledObject>();

            Transform transParent = new GameObject("BackgroundParent").transform;
            transParent.SetParent(transform);
            transParent.localPosition = Vector3.zero;
            transParent.localRotation = Quaternion.identity;

            // Inverts the parent's world scale as it is at this moment, so the markers keep unit
            // world size; for example, lossyScale (2, 1, 4) gives localScale (0.5, 1, 0.25). Later
            // scale changes of the parent are not compensated.
            Vector3 tmpScale = transParent.parent.lossyScale;
            tmpScale.x = 1 / tmpScale.x;
            tmpScale.y = 1 / tmpScale.y;
            tmpScale.z = 1 / tmpScale.z;
            transParent.localScale = tmpScale;

            obj_Background_Occupied = Instantiate(prefabManager.instObj_TowerBackground_Occupied);
            obj_Background_Occupied.transform.SetParent(transParent);
            obj_Background_Occupied.transform.localPosition = new Vector3(0,0.001f,0);
            // Stretches the tile over the footprint: Sobj.Height along x and Sobj.With along z,
            // which matches W and H of an unrotated object.
            obj_Background_Occupied.transform.localScale = new Vector3(placedObject.Sobj.Height, 1, placedObject.Sobj.With);

            for (int i = 0; i < obj_Background_Corners.Length; i++)
            {
                obj_Background_Corners[i] = Instantiate(prefabManager.instObj_TowerBackground_Corner);
                obj_Background_Corners[i].transform.SetParent(transParent);
            }

            // Each corner sits half a unit in from the footprint edge, at the centre of a corner
            // cell. With Height 3 and With 2, corner 0 lands at (1, 0.001, 0.5) and corner 2 at
            // (-1, 0.001, -0.5).
            obj_Background_Corners[0].transform.localPosition = new Vector3(placedObject.Sobj.Height / 2f - 0.5f, 0.001f, placedObject.Sobj.With / 2f - 0.5f);
            obj_Background_Corners[1].transform.localPosition = new Vector3(placedObject.Sobj.Height / 2f - 0.5f, 0.001f, -placedObject.Sobj.With / 2f + 0.5f);
            obj_Background_Corners[2].transform.localPosition = new Vector3(-placedObject.Sobj.Height / 2f + 0.5f, 0.001f, -placedObject.Sobj.With / 2f + 0.5f);
            obj_Background_Corners[3].transform.localPosition = new Vector3(-placedObject.Sobj.Height / 2f + 0.5f, 0.001f, placedObject.Sobj.With / 2f - 0.5f);

            // Each corner is turned a further 90 degrees around y, so the same prefab is oriented
            // toward each of the four corners.
            obj_Background_Corners[0].transform.localEulerAngles = new Vector3(0, 0, 0);
            obj_Background_Corners[1].transform.localEulerAngles = new Vector3(0, 90, 0);
            obj_Background_Corners[2].transform.localEulerAngles = new Vector3(0, 180, 0);
            obj_Background_Corners[3].transform.localEulerAngles = new Vector3(0, 270, 0);

            SetUnderground(UndergroundTyp.None);
        }
        #endregion

        private void Update()
        {
            #region Rotation
            // The target is -90 degrees around y when the relevant rotation flag is set and 0
            // otherwise; the hover flag is used only while hovering.
            float targetRotation = (placedObject.IsHovering ? placedObject.Hover_IsRotated : placedObject.IsRotated) ? -90 : 0;

            transform.rotation = Get.Rotation.Damp(transform.rotation, Quaternion.Euler(0, targetRotation, 0), 25);
            #endregion
            #region Position

            float x = placedObject.IsHovering ? placedObject.Hover_X : placedObject.X;
            float y = placedObject.IsHovering ? placedObject.Hover_Y : placedObject.Y;
            int w = placedObject.IsHovering ? placedObject.Hover_W : placedObject.W;
            int h = placedObject.IsHovering ? placedObject.Hover_H : placedObject.H;
            // Grid X and Y give the footprint's lower corner, so half the size is added to reach
            // its centre. For example, X 4, Y 2, w 3 and h 2 give the world target (5.5, 0, 3),
            // because grid y maps to world z.
            x += w / 2f;
            y += h / 2f;

            transform.position = Get.Math.Damp(transform.position, new Vector3(x, 0, y), 25);
            #endregion
        }
        public void SetUnderground(UndergroundTyp typ)
        {
            // Everything is hidden first, so each call leaves at most one set visible and None
            // leaves all of them hidden.
            obj_Background_Occupied.SetActive(false);
            foreach (GameObject g in obj_Background_Corners)
            {
                g.SetActive(false);
            }

            if (typ == UndergroundTyp.Occupied)
            {
                obj_Background_Occupied.SetActive(true);
            }
            else if (typ == UndergroundTyp.MySpace)
            {
                foreach (GameObject g in obj_Background_Corners)
                {
                    g.SetActive(true);
                }
            }
        }
    }
}
