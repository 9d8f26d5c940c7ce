/*
 * Shows a sniper shot's trail for a very short time. Spawn takes an object from the PrefabManager
 * pool, places it at the start point, turns it toward the target and stretches its z scale to the
 * shot's length. Init then resets the timer for the reused object. Update hands the object back to
 * the same pool once its time is up.
 */
using static Tweany;
using UnityEngine;

namespace Mono
{
    public class SniperBullitTailAnimationManager : MonoBehaviour
    {
        const float TOTAL_LIVE_TIME = 0.02f;


        private PrefabManager prefabManager;
        float time;
        int ticks;

        public static void Spawn(Vector3 startPos, Vector3 tartgetPos, PrefabManager prefabManager)
        {

            GameObject tailPooled = prefabManager.PoolSniperBulletTail.GetObj();

            float distance = Vector3.Distance(startPos, tartgetPos); // Berechnung der Distanz
            Quaternion blickrichtung = Quaternion.LookRotation(tartgetPos - startPos);
            tailPooled.transform.position = startPos; // Setze Position
            tailPooled.transform.rotation = blickrichtung; // Setze Rotation
            tailPooled.transform.localScale = new Vector3(.01f, .01f, distance); // Skaliere Z-Achse nach Distanz

            tailPooled.GetComponent<SniperBullitTailAnimationManager>().Init(prefabManager);
        }

        public void Init(PrefabManager prefabManager)
        {
            this.prefabManager = prefabManager;
            time = 0f;
            ticks = 0;
        }

        private void Update()
        {
            time += Time.deltaTime;
            if (time >= TOTAL_LIVE_TIME && ticks > 0)    //ticks sind da, damit der tail mindestens einen frame sichtbar ist
            {
                prefabManager.PoolSniperBulletTail.GiveBackObj(gameObject);
            }
            // Counting after the check means the first Update sees ticks 0 and never returns the
            // object, even when that frame's deltaTime already exceeds TOTAL_LIVE_TIME.
            ticks++;
        }
    }
}
