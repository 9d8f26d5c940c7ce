/*
 * Drives a camera that orbits a point on the ground. Input events from the input sheet only change
 * target values (zoom exponent, rotation) or shift the look-at point. Update damps the current
 * rotation and height toward those targets and runs any scripted fly-to animation. It then clamps
 * the look-at point into a rectangle and places and tilts the camera. After placing the camera it
 * recomputes the mouse ground intersection and stores it, which is the reference the next frame's
 * mouse drag measures against.
 */
using static Logic.Balancing;
using static Logic.Balancing.TowerDefece;
using Get;
using System;
using UnityEngine; using Time = UnityEngine.Time;
namespace Logic
{
    public class CamControler
    {
        private Camera cam;
        private InputSheet inputSheet;
        private InputHandler inputHandler;
        /// <summary>
        /// Horizontal distance from the look-at point to the camera. It is also the adjacent side
        /// of the triangle used to compute the pitch.
        /// </summary>
        private const float horizontalDistanceLookTargetToCam = 10;
        /// <summary>
        /// Bounds the look-at point is clamped into every frame before the camera is placed.
        /// </summary>
        private Rectangle rectangleClamp = new Rectangle(-110, -110, 150, 230);
        private const float wasdMoveSpeed = 1;
        private const float rotationSpeed = 90;
        private const float zoomSpeed = .5f;
        /// <summary>
        /// Zoom limits as base-2 exponents, so camera heights run from 2^3 = 8 to 2^8 = 256 units.
        /// </summary>
        private static readonly Vector2 minMaxLogHeight = new(3, 8);

        #region private states
        /// <summary>
        /// Start values: a height of 2^5 = 32 already matches currentHeight, so there is no zoom at
        /// start, while rotation sweeps from 180 toward -90.
        /// </summary>
        private float targetLogHeight = 5;
        private float currentHeight = 32;
        private float targetRotation = -90;
        private float currentRotation = 180;
        /// <summary>
        /// Mouse ground point stored at the end of the previous frame. Null means the next drag
        /// frame has no reference and does not move the camera.
        /// </summary>
        private Vector3? oldMousePosition;
        private Vector3 loockAt = new Vector3(5, 0, 5);
        /// <summary>
        /// Fly-to animation state. Progress runs from 0 to 1 between the stored start and target
        /// look-at point and zoom exponent.
        /// </summary>
        private bool IsCamMovemntAnimationActive;
        private float camMovemntAnimationPro;
        private Vector3 targetMovmentAnimationPosition;
        private Vector3 startMovmentAnimationPosition;
        private float targetMovmentAnimationLogHeight;
        private float startMovmentAnimationLogHeight;
        #endregion
        public CamControler(PrefabManager prefabManager,InputHandler inputHandler,InputSheet inputSheet) 
        {
            cam = prefabManager.Cam;

            this.inputSheet = inputSheet;
            this.inputHandler = inputHandler;

            // The input sheet raises these events. The handlers only change targets or loockAt;
            // the camera itself moves in Update.
            inputSheet.td.camControler.OnUpdateMouseMove += UpdateMouseMove;
            inputSheet.td.camControler.OnUpdateRotation += UpdateRotation;
            inputSheet.td.camControler.OnUpdateScroll += UpdateScroll;
            inputSheet.td.camControler.OnUpdateWASDMove += UpdateWASDMove;
        }



        public void Update() 
        {
            UpdateDamp();

            UpdateCamTransform();
        }

        private void UpdateDamp()
        {
            currentRotation = Rotation.Damp(currentRotation, targetRotation, 25);
            // Height chases 2 to the power of the target exponent, so each zoom step scales the
            // height by a constant factor instead of adding a fixed amount.
            currentHeight = Get.Math.Damp(currentHeight, Mathf.Pow(2f, targetLogHeight), 25);
        }
        private void UpdateCamTransform()
        {
            // Runs before the offset and clamp so the animated look-at point is clamped and used
            // in this same frame.
            UpdateCamMovementAnimation();

            //die importande rechnung
            Vector2 offsetToLookAt = Rotation.RotatePointAroundOrigin(new Vector2(0, 1), currentRotation); //gleitkomma zahl von -1 bis 1 für die richtung wo die kamera entlang zeigt
            //abstand zum look at verrechnen
            offsetToLookAt *= horizontalDistanceLookTargetToCam;

            UpdateClamp();

            cam.transform.position = loockAt + new Vector3(offsetToLookAt.x, currentHeight, offsetToLookAt.y);
            // The pitch looks down at the look-at point: at height 32 it is atan(32 / 10) ≈ 72.6°.
            // Yaw is mirrored from currentRotation so the camera faces back along its offset.
            cam.transform.eulerAngles = new(

                    Mathf.Atan(cam.transform.position.y / horizontalDistanceLookTargetToCam) * Mathf.Rad2Deg,
                    -currentRotation + 180,
                    cam.transform.eulerAngles.z);
            // The intersection must be recomputed after the camera moves so the stored point
            // matches the new view for the next drag delta.
            inputHandler.Recalculate_MouseIntersectionPoint(cam);
            oldMousePosition = inputSheet.td.MouseIntersectionPoint;

        }
        private void MoveCamera(Vector2 move)
        {
            // Rotates the input by the camera yaw so "forward" follows the view direction and not
            // the world axes.
            Vector2 rotatedMove = Rotation.RotatePointAroundOrigin(move, -cam.transform.eulerAngles.y);

            //damit es sich an die kamera richtung anpasst

            loockAt += new Vector3(rotatedMove.x, 0, rotatedMove.y);
        }


        #region event methoden
        private void UpdateScroll(float mouseScrollDeltaY) {

            // Scrolling up lowers the exponent. Example: 5 - 1 * 0.5 = 4.5, which gives a target
            // height of about 22.6.
            targetLogHeight -= mouseScrollDeltaY * zoomSpeed;

            targetLogHeight = Mathf.Clamp(targetLogHeight, minMaxLogHeight.x, minMaxLogHeight.y);
        }
        private void UpdateRotation(float rotation) {

            // Input becomes degrees per second, so holding full input turns 90° per second
            // regardless of frame rate.
            rotation *= rotationSpeed * Time.deltaTime;
            targetRotation += rotation;

            targetRotation = Get.Math.Mod(targetRotation, 360);

        }
        private void UpdateWASDMove(Vector2 move) {

            // Pan speed scales with camera height. Example: height 32, deltaTime 0.02 and input
            // (1, 0) give 0.64 units this frame.
            move *= Time.deltaTime * cam.transform.position.y * wasdMoveSpeed;

            MoveCamera(move);
        }
        /// <summary>
        /// Drag panning: moving the look-at point by the negative of the ground delta keeps the
        /// grabbed ground point under the cursor.
        /// </summary>
        private void UpdateMouseMove(bool active) {

            if (active) {
                if (inputSheet.td.MouseIntersectionPoint.HasValue) 
                {
                    Vector3 hitPoint = inputSheet.td.MouseIntersectionPoint.Value;

                    
                    if (oldMousePosition.HasValue)
                    {
                        Vector3 difference = hitPoint - oldMousePosition.Value;
                        loockAt -= difference;
                    }
                    
                }
                else {
                    // Losing the ground hit clears the reference so the drag does not jump when
                    // the cursor returns.
                    oldMousePosition = null;
                }

            }

        }


        #endregion

        private void UpdateClamp()
        {
            loockAt = rectangleClamp.ClampPositionIntoRect(loockAt.v3_to_v2()).v2_to_v3();
        }
        #region MovmentAnimation

        public void StartMovementAnimation(Vector3 target) {
            IsCamMovemntAnimationActive = true;
            camMovemntAnimationPro = 0;
            targetMovmentAnimationPosition = target;
            startMovmentAnimationPosition = loockAt;

            // Fly-to always ends at exponent 4, which is a height of 16.
            targetMovmentAnimationLogHeight = 4f;
            startMovmentAnimationLogHeight = targetLogHeight;

        }
        private void UpdateCamMovementAnimation()
        {
            if (IsCamMovemntAnimationActive)
            {
                // Progress rises by 0.7 per second, so the animation lasts about 1.43 seconds.
                camMovemntAnimationPro += Time.deltaTime * .7f;

                if (camMovemntAnimationPro >= 1)
                {
                    IsCamMovemntAnimationActive = false;
                    camMovemntAnimationPro = 1;
                }

                // While the animation runs it overwrites loockAt every frame, which discards
                // panning input during that time.
                loockAt = Vector3.Lerp(startMovmentAnimationPosition, targetMovmentAnimationPosition,Functions.MySigmoidFlynnFunction(camMovemntAnimationPro,2f));
                targetLogHeight = Mathf.Lerp(startMovmentAnimationLogHeight, targetMovmentAnimationLogHeight, Functions.MySigmoidFlynnFunction(camMovemntAnimationPro, 2f));

            }
        }


        #endregion


    }
}
