/*
 * Spins and wobbles the sphere transform on every frame. The Y spin alternates random pushes: a
 * phase changes the velocity by 150 per second until it passes 240 in its direction, damping then
 * slows it, and once it drops under 78 a new random direction is chosen. X and Z tilt
 * independently toward random targets with an eased blend, pausing between moves.
 */
using UnityEngine;

namespace Logic
{
    public class NexusAnimation : MonoBehaviour
    {
        const float mainSpeed = 0.6f;
        enum YPhasenTyp { Beschleunigung_Uhrzeiger, Beschleunigung_GegenUhrzeiger, None }
        [SerializeField] Transform transKugel;
        YPhasenTyp currentYPhase = YPhasenTyp.None;
        float valocityY = 0;
        float rotationY = 0;

        float startRotationZ;
        float zielRotationZ;
        float currentRotationZPro;
        float startRotationX;
        float zielRotationX;
        float currentRotationXPro;

        float timerTilleNextXRotation;
        float timerTilleNextZRotation;
        void Start()
        {
        }
        void Update()
        {
            if (currentYPhase == YPhasenTyp.Beschleunigung_GegenUhrzeiger)
            {
                valocityY += Time.deltaTime * 150;
                // Ends the push; damping then pulls the velocity back toward zero.
                if (valocityY > 240.00002f)
                {
                    currentYPhase = YPhasenTyp.None;
                }
            }
            else if (currentYPhase == YPhasenTyp.Beschleunigung_Uhrzeiger)
            {
                valocityY -= Time.deltaTime * 150;
                if (valocityY < -240.00002f)
                {
                    currentYPhase = YPhasenTyp.None;
                }
            }
            rotationY += valocityY * Time.deltaTime * mainSpeed;
            valocityY = Get.Math.Damp(valocityY, 0, 0.03f);
            // A new push starts only after the previous one has ended and the spin has slowed
            // below 78.
            if (currentYPhase == YPhasenTyp.None && Mathf.Abs(valocityY) < 78)
            {
                currentYPhase = UnityEngine.Random.value < 0.5 ? YPhasenTyp.Beschleunigung_Uhrzeiger : YPhasenTyp.Beschleunigung_GegenUhrzeiger;
            }

            float lerpX = UpdateTilt(ref startRotationX, ref zielRotationX, ref currentRotationXPro, ref timerTilleNextXRotation);
            float lerpZ = UpdateTilt(ref startRotationZ, ref zielRotationZ, ref currentRotationZPro, ref timerTilleNextZRotation);

            transKugel.localEulerAngles = new Vector3(lerpX, rotationY, lerpZ);
        }
        float UpdateTilt(ref float startRotation, ref float zielRotation, ref float currentRotationPro, ref float timerTilleNextRotation)
        {
            if (currentRotationPro < 1)
            {
                // At 0.3 per second a tilt move takes about 3.3 seconds; passing 1 sets the value
                // to 1.1 and starts a hold of 1, which at 0.6 per second lasts about 1.7 seconds.
                currentRotationPro += Time.deltaTime * 0.5f * mainSpeed;
                if (currentRotationPro > 1)
                {
                    timerTilleNextRotation = 1;
                    currentRotationPro = 1.1f;
                }
            }
            else
            {
                timerTilleNextRotation -= Time.deltaTime * mainSpeed;
                if (timerTilleNextRotation <= 0)
                {
                    startRotation = zielRotation;
                    zielRotation = UnityEngine.Random.value;
                    // Squaring the random value biases targets toward small tilts within 0 to 15
                    // degrees; a value of 0.5 becomes 3.75.
                    zielRotation *= zielRotation;
                    zielRotation *= 15;
                    currentRotationPro = 0;
                }
            }
            return Mathf.Lerp(startRotation, zielRotation, Get.Functions.MySigmoidFlynnFunction(Mathf.Clamp01(currentRotationPro), 2));
        }
    }
}
