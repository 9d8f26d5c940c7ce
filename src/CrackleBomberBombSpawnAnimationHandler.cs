/*
 * Creates one bomb model under each given spawn point and slides the bombs along local z to show
 * reloading. Init builds one Slot per point, UpdateReload maps a reload fraction to an eased
 * offset applied to every slot, and ShootAtIdx snaps a single bomb to the fully retracted
 * position. Init is meant to run once, before the other calls.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

public class CrackleBomberBombSpawnAnimationHandler : MonoBehaviour
{
    const float TOTAL_MOVE_DISTANCE = 0.5f;
    const float TOTAL_RELOAD_DURATION_PRO = 0.5f;

    Slot[] slots;

    public void Init(List<Transform> transProjectileSpownPoints, PrefabManager prefabManager)
    {
        // A second call only logs an error and then goes on to build a new set of slots.
        if (this.slots != null)
            Debug.LogError("es dasrf nur einmal init aufgerufffen werden");

        var slots = new Slot[transProjectileSpownPoints.Count];

        for (int i = 0; i < transProjectileSpownPoints.Count; i++)
        {
            var transProjectileSpownPoint = transProjectileSpownPoints[i];

            slots[i] = new Slot(transProjectileSpownPoint, prefabManager);
        }

        this.slots = slots;
    }

    public void ShootAtIdx(int idx)
    {
        slots[idx].Shoot();
    }
    public void UpdateReload(float proReload)
    {
        // The bomb finishes moving in the first half of the reload: proReload 0.25 gives 0.5, and
        // anything from 0.5 upward clamps to 1.
        float targetUnigned = proReload / TOTAL_RELOAD_DURATION_PRO;
        targetUnigned = Mathf.Clamp01(targetUnigned);

        // The clamped value is reshaped by the sigmoid helper with parameter 2 before it reaches
        // the slots.
        targetUnigned = Get.Functions.MySigmoidFlynnFunction(targetUnigned, 2);

        foreach (var slot in slots)
            slot.UpdateReload(targetUnigned);
    }


    class Slot 
    {
        Transform transBomb;

        public Slot(Transform transProjectileSpownPoint, PrefabManager prefabManager)
        {
            var obj = GameObject.Instantiate(prefabManager.InstObj_Bullet_ChrackleBomber);
            obj.transform.SetParent(transProjectileSpownPoint);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;

            transBomb = obj.transform;

            // Reading .material gives this renderer its own material instance, so setting _proOn
            // affects only this bomb.
            obj.GetComponent<MeshRenderer>().material.SetFloat("_proOn", 0);
        }

        public void UpdateReload(float proReload)
        {
            // The offset runs from -0.5 on z at reload 0 to 0 at reload 1; for example, 0.5 puts
            // the bomb at -0.25.
            transBomb.localPosition = new Vector3(0, 0, -TOTAL_MOVE_DISTANCE * (1f - proReload));
        }
        public void Shoot() => transBomb.localPosition = new Vector3(0, 0, -TOTAL_MOVE_DISTANCE);
    }
}
