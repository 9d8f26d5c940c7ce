/*
 * Spins a rotating mechanism when the shotgun fires. Each Shoot adds 1000 degrees per second of
 * spin. Every frame the Damp helper pulls the speed toward zero with rate 10, and the angle
 * advances and is applied, negated, around local x.
 */
using Logic.Towers;
using UnityEngine;
using static Logic.Towers.ShotGunVerti;

public class ShotGunVertiAnimation : MonoBehaviour
{
    [SerializeField] Transform transDrehMechanismus;

    float currentRotationsSpeed;

    float currentAngle;

    // Update is called once per frame
    void Update()
    {
        currentRotationsSpeed = Get.Math.Damp(currentRotationsSpeed, 0, 10);
        currentAngle += currentRotationsSpeed * Time.deltaTime;

        transDrehMechanismus.localEulerAngles = new Vector3(-currentAngle, 0, 0);
    }

    public void Shoot()
    {
        // The spin is added rather than set, so rapid shots stack their speed.
        currentRotationsSpeed += 1000;
    }
}
