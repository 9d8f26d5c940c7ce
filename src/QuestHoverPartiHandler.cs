/*
 * Keeps a use counter and plays both particle systems while it is above zero, stopping them when
 * it drops back to zero; Awake applies the zero state so they start stopped.
 */
using System;
using UnityEngine;

public class QuestHoverPartiHandler : MonoBehaviour
{
    [SerializeField] private ParticleSystem _particleSystem1;
    [SerializeField] private ParticleSystem _particleSystem2;

    int useCounnt = 0;
    private void Awake()
    {
        UpdateUse();
    }

    /// <summary>
    /// Each call must be matched by one DerementUseCount, otherwise the particles keep playing.
    /// </summary>
    public void IncremantUseCount()
    {
        useCounnt++;
        UpdateUse();
    }

    public void DerementUseCount()
    {
        useCounnt--;
        UpdateUse();
    }

    private void UpdateUse()
    {
        // A decrement past zero leaves the counter negative and throws here.
        if(useCounnt < 0)
            throw new Exception("Das darf nicht negativ sein");

        OnEnableParti(useCounnt > 0);
    }

    private void OnEnableParti(bool enable)
    {
        if(enable)
        {
            // The isPlaying checks avoid restarting systems already running when the count goes
            // from 1 to 2.
            if(!_particleSystem1.isPlaying)
                _particleSystem1.Play();
            if(!_particleSystem2.isPlaying)
                _particleSystem2.Play();
        }
        else
        {
            if(_particleSystem1.isPlaying)
                _particleSystem1.Stop();
            if(_particleSystem2.isPlaying)
                _particleSystem2.Stop();
        }
    }
}
