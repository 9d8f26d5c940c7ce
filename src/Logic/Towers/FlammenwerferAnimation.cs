/*
 * Switches emission of every listed particle system on or off; live particles finish while no new
 * ones appear.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Logic.Towers
{
    public class FlammenwerferAnimation : MonoBehaviour
    {
        [SerializeField] private List<ParticleSystem> particleSystems = new List<ParticleSystem>();
        public void ActivateFire(bool activate)
        {
            foreach (var p in particleSystems)
            {
                var em = p.emission;
                em.enabled = activate;
            }
        }
    }
}
