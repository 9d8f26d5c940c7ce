/*
 * Each frame, pressing Space asks the wave manager to try starting a wave.
 */
using UnityEngine;

public class StartWaveWithSpace : MonoBehaviour
{

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Logic.WaveManager.instance.TryStartWave();
        }      
    }
}
