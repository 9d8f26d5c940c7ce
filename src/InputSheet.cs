/*
 * Shared hub of input callbacks and input-derived state. InputHandler writes the mouse ground hit
 * and the upgrade stack mode into TD and invokes these actions, while other code assigns the
 * listeners. Tower-defence state is grouped under TD, with nested groups for object placement and
 * camera control.
 */
using Logic.Towers;
using Unity.Mathematics;
using UnityEngine;

public class InputSheet
{
    public UnityEngine.Events.UnityAction OnClickIn3D;
    public UnityEngine.Events.UnityAction OnClickIn3D_Move;
    public UnityEngine.Events.UnityAction OnHoldIn3D;
    public UnityEngine.Events.UnityAction OnClickIn3D_Late;
    public UnityEngine.Events.UnityAction OnToggleEscMenu;

    public TD td = new TD();

    //TowerDefence
    #region Class
    public enum E_UbgradeStackMode
    {
        /// <summary>
        /// Chosen from held modifier keys: single by default, _10 with Left Alt, and max with Left
        /// Shift.
        /// </summary>
        single,
        _10,
        max,
    }

    public class TD
    {
        /// <summary>
        /// Null when the mouse ray misses the ground plane; the grid value below is null in the
        /// same case.
        /// </summary>
        public Vector3? MouseIntersectionPoint; //kalkulierung im inputhandler
        public Vector2Int? MouseIntersectionPoint_Grid; //kalkulierung im inputhandler

        public E_UbgradeStackMode e_UbgradeStackMode;
        public PlaceObject placeObject = new PlaceObject();
        public CamControler camControler = new CamControler();

        public class PlaceObject
        {
            public UnityEngine.Events.UnityAction<bool> OnStopHoverMode;
            public UnityEngine.Events.UnityAction OnRotateHoverdObj;
            public UnityEngine.Events.UnityAction OnTryStartHoverModeOnPosition;
        }

        public class CamControler
        {
            //cam
            public UnityEngine.Events.UnityAction<bool> OnUpdateMouseMove;
            public UnityEngine.Events.UnityAction<Vector2> OnUpdateWASDMove;
            public UnityEngine.Events.UnityAction<float> OnUpdateScroll;
            public UnityEngine.Events.UnityAction<float> OnUpdateRotation;
        }
    }
    #endregion
}
