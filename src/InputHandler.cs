/*
 * Turns raw Unity mouse and keyboard input into events and state on a shared InputSheet. The
 * abstract base works out where the mouse ray meets the ground plane. The PC subclass, updated
 * each frame, tracks whether the pointer is over UI and how far the mouse moved while a button was
 * held. From that it tells clicks from drags, toggles hover mode through the bound placing
 * manager, drives camera controls and sets the upgrade stack mode from modifier keys. Bind must be
 * called before a right click reaches the hover-mode check.
 */
using Logic;
using UnityEngine;

public abstract class InputHandler
{
    InputSheet sheet;

    PlacingPlacableObjectManager placingPlacableObjectManager;

    public abstract void Update(Camera camera, bool isGamePaused, bool isCamBlockingPannelOpen);

    public InputHandler(InputSheet sheet)
    {
        this.sheet = sheet;
    }

    public void Bind(PlacingPlacableObjectManager placingPlacableObjectManager)
    {
        this.placingPlacableObjectManager = placingPlacableObjectManager;
    }
    

    public void Recalculate_MouseIntersectionPoint(Camera camera)
    {
        // Intersects the mouse ray with the horizontal plane through the origin; the result has no
        // value when the ray misses.
        sheet.td.MouseIntersectionPoint = Get.Vector.MousePlaneIntersection(camera, Vector3.zero, Vector3.up);

        // The grid cell is the floor of x and z, so a hit at (2.7, 0, -0.3) maps to cell (2, -1).
        if (sheet.td.MouseIntersectionPoint.HasValue)
            sheet.td.MouseIntersectionPoint_Grid = new Vector2Int(
                Mathf.FloorToInt(sheet.td.MouseIntersectionPoint.Value.x),
                Mathf.FloorToInt(sheet.td.MouseIntersectionPoint.Value.z));
        else
            sheet.td.MouseIntersectionPoint_Grid = null;
    }

    public class PC : InputHandler
    {
        public bool IsMouseOnUi;
        public bool OnMouseEnterUi;
        public bool OnMouseExitUi;
        public bool On_ClickIn3D_NoMouseMovement;
        public bool On_SecondaryClickIn3D_NoMouseMovement;
        public bool IsLastMouse0DownInsideUi;
        public bool IsLastMouse1DownInsideUi;

        public float mouse0HoldMoveDistance;
        public float mouse1HoldMoveDistance;
        /// <summary>
        /// Despite its name, this holds last frame's Input.mousePosition in screen pixels.
        /// </summary>
        public Vector2 oldmouseViewPortPosition;

        public PC(InputSheet sheet) : base(sheet) { }

        public override void Update(Camera camera, bool isGamePaused, bool isCamBlockingPannelOpen)
        {
            // While the game is paused or a blocking panel is open, only Escape and the modifier
            // keys below are handled and the stored mouse position is not updated, so the first
            // frame afterwards can see a large mouse delta.
            if (!isGamePaused && !isCamBlockingPannelOpen)
            {
                float deltaMouseMove = Vector2.Distance(Input.mousePosition, oldmouseViewPortPosition);
               
                Recalculate_MouseIntersectionPoint(camera);

                var isMouseOnUi = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
                if (IsMouseOnUi != isMouseOnUi)
                    IsMouseOnUi = isMouseOnUi;

                // Remembering whether the press began over UI lets a right drag that starts on a
                // panel leave the camera alone later.
                if (Input.GetMouseButtonDown(0))
                {
                    mouse0HoldMoveDistance = 0;
                    IsLastMouse0DownInsideUi = IsMouseOnUi;
                }
                if (Input.GetMouseButtonDown(1))
                {
                    mouse1HoldMoveDistance = 0;
                    IsLastMouse1DownInsideUi = IsMouseOnUi;
                }

                // Drag distance builds up while the button is held and is compared against 20
                // pixels on release to tell a click from a drag.
                if (Input.GetMouseButton(0))
                    mouse0HoldMoveDistance += deltaMouseMove;
                if (Input.GetMouseButton(1))
                    mouse1HoldMoveDistance += deltaMouseMove;


                // These are one-frame flags, reset on every processed frame before the release
                // checks.
                On_ClickIn3D_NoMouseMovement = false;
                On_SecondaryClickIn3D_NoMouseMovement = false;

                if (Input.GetMouseButtonUp(0))
                {
                    // A left release counts as a 3D click only when it is off the UI and the mouse
                    // moved at most 20 pixels; OnClickIn3D then runs before OnClickIn3D_Late.
                    if (!IsMouseOnUi && mouse0HoldMoveDistance <= 20f)
                    {
                        On_ClickIn3D_NoMouseMovement = true;
                        sheet.OnClickIn3D?.Invoke();
                        sheet.OnClickIn3D_Late?.Invoke();
                    }

                    // This runs on every left release, including drags and releases over UI.
                    sheet.OnClickIn3D_Move?.Invoke();
                }

                if (Input.GetMouseButtonUp(1) && !IsMouseOnUi)
                {
                    if(mouse1HoldMoveDistance <= 20f)
                        On_SecondaryClickIn3D_NoMouseMovement =true;
                }
                
                if (Input.GetMouseButton(0) && !this.IsMouseOnUi)
                    sheet.OnHoldIn3D?.Invoke();


                // A right click without a drag cancels hover mode when it is active, passing true,
                // and otherwise asks to start hover mode at the mouse position.
                if (On_SecondaryClickIn3D_NoMouseMovement)
                {
                    if (placingPlacableObjectManager.HoverModeActiv)
                        sheet.td.placeObject.OnStopHoverMode?.Invoke(true);
                    else 
                        sheet.td.placeObject.OnTryStartHoverModeOnPosition?.Invoke();
                }

                // A left click without a drag ends hover mode, passing false; the event fires even
                // when hover mode is not active.
                if (On_ClickIn3D_NoMouseMovement)
                    sheet.td.placeObject.OnStopHoverMode?.Invoke(false);

                #region

                // Camera mouse-look follows the right button only when the press did not begin
                // over UI; these camera actions are invoked without a null check, so a listener
                // must be assigned.
                sheet.td.camControler.OnUpdateMouseMove.Invoke(Input.GetMouseButton(1) && !IsLastMouse1DownInsideUi);

                if (!IsMouseOnUi)
                    sheet.td.camControler.OnUpdateScroll.Invoke(Input.mouseScrollDelta.y);

                //wasd
                {
                    // Opposite keys cancel out, so W and S together give y 0; diagonals are not
                    // normalized, so W with D gives (1, 1).
                    Vector2 moveInput = new Vector3();
                    if (Input.GetKey(KeyCode.W))
                        moveInput.y += 1;
                    if (Input.GetKey(KeyCode.A))
                        moveInput.x -= 1;
                    if (Input.GetKey(KeyCode.S))
                        moveInput.y -= 1;
                    if (Input.GetKey(KeyCode.D))
                        moveInput.x += 1;

                    sheet.td.camControler.OnUpdateWASDMove.Invoke(moveInput);
                }

                //OnUpdateRotation
                {
                    // Q gives -1, E gives +1, and both or neither give 0.
                    float moveInput = 0;
                    if (Input.GetKey(KeyCode.Q))
                        moveInput--;
                    if (Input.GetKey(KeyCode.E))
                        moveInput++;
                    sheet.td.camControler.OnUpdateRotation.Invoke(moveInput);
                }
                #endregion

                oldmouseViewPortPosition = Input.mousePosition;
            }
            // This is checked outside the paused block, so Escape works while paused or while a
            // panel is open.
            if (Input.GetKeyDown(KeyCode.Escape))
                sheet.OnToggleEscMenu?.Invoke();

            // Left Alt takes priority over Left Shift, and with neither held the mode resets to
            // single on every call.
            if (Input.GetKey(KeyCode.LeftAlt))
                sheet.td.e_UbgradeStackMode = InputSheet.E_UbgradeStackMode._10;
            else if (Input.GetKey(KeyCode.LeftShift))
                sheet.td.e_UbgradeStackMode = InputSheet.E_UbgradeStackMode.max;
            else
                sheet.td.e_UbgradeStackMode = InputSheet.E_UbgradeStackMode.single;
        }
    }
}
