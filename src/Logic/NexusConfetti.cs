/*
 * Plays the nexus confetti show as a coroutine. It runs five bursts, and each burst fires every
 * particle system once in shuffled order, spread over 0.3 seconds, then pauses for 0.3 seconds.
 * Bind must run before Fire, because each burst uses the bound tower defence for its sound and
 * fire blast effects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mono;
using UnityEngine;

namespace Logic
{
    public class NexusConfetti : MonoBehaviour
    {
        [SerializeField] ParticleSystem[] partys;

        Nexus myNexus;
        TowerDefence towerDefence;
        public void Bind(Nexus myNexus, TowerDefence towerDefence)
        {
            this.myNexus = myNexus;
            this.towerDefence = towerDefence;
        }
        public void Fire()
        {
            StartCoroutine(AnimationSequence());
        }

        IEnumerator AnimationSequence()
        {
            for (int burst = 0; burst < 5; burst++)
            {
                // Spreads the systems evenly over 0.3 seconds; with 6 systems, one fires every
                // 0.05 seconds.
                float timePerParticle = .3f / partys.Length;
                float accumulatedTime = 0;
                int particleIndex = 0;

                var shuffledParties = Get.Random.Shuffled(partys).ToList();

                towerDefence.soundManager.PlaySound(SoundManager.SoundType.NexusConfettiBlast, null);

                // An empty array skips this loop, so each burst only plays its sound and waits.
                while (particleIndex < shuffledParties.Count)
                {
                    accumulatedTime += Time.deltaTime;
                    if (accumulatedTime >= timePerParticle)
                    {
                        // Berechne, wie viele Partikel wir in diesem Frame "ausstoßen" sollten
                        int particlesToEmit = Mathf.FloorToInt(accumulatedTime / timePerParticle);
                        // Several systems may fire in one slow frame: 0.12 seconds accumulated at
                        // 0.05 each fires 2 and carries 0.02 over, capped by the number of systems
                        // left.
                        particlesToEmit = Mathf.Min(particlesToEmit, shuffledParties.Count - particleIndex);

                        // Emitiere die berechnete Anzahl an Partikeln
                        for (int i = 0; i < particlesToEmit; i++)
                        {
                            FireParticle(shuffledParties[particleIndex]);
                            particleIndex++;
                        }

                        // Setze die akkumulierte Zeit zurück, indem wir die benötigte Zeit für die emittierten Partikel abziehen
                        accumulatedTime -= particlesToEmit * timePerParticle;
                    }

                    yield return null; // Warte bis zum nächsten Frame
                }
                yield return new WaitForSeconds(.3f);
            }
        }


        void FireParticle(ParticleSystem particle)
        {
            // Each system bursts 200 particles, plus a fire blast at its position and rotation.
            particle.Emit(200);
            towerDefence.ParticleManager.Spawn_FireBlast1(particle.transform.position, particle.transform.eulerAngles);
        }
    }
}
