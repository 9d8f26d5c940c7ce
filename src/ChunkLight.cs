/*
 * Moves a light to random positions above its parent and turns it toward random points on the
 * ground plane, easing both position and rotation with tweens over animationDuration. Loop is a
 * coroutine that starts one such move, then waits for the move's length plus a random pause before
 * starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using static Tweany;
using UnityEngine;

public class ChunkLight : MonoBehaviour
{
    [SerializeField] Transform transLight;
    [SerializeField] TweanyTyp tweanyTyp;
    [SerializeField] float height = 10;
    [SerializeField] float radiusLightPositionRange = 3;
    [SerializeField] float radiusLightTargetRange = 3;
    [SerializeField] Vector2 minMaxRandomDelayDuration = new Vector2(1, 5);
    [SerializeField] float animationDuration = 3;

    TweanerG<Vector3> tweaner_Position;
    TweanerG<Quaternion> tweaner_rotation;
    void Start()
    {
    }
    IEnumerator Loop()
    {
        while (true)
        {
            StartGoToNextRandomPosition();
            // Waiting animationDuration first lets the current ease finish; with duration 3 and a
            // range of (1, 5), moves start 4 to 8 seconds apart.
            yield return new WaitForSeconds(animationDuration + UnityEngine.Random.Range(minMaxRandomDelayDuration.x, minMaxRandomDelayDuration.y));
        }
    }

    void StartGoToNextRandomPosition()
    {
        // Each horizontal coordinate is (value - 0.5) * 2 * radius, which is uniform in [-radius,
        // radius]; with radius 3 that is [-3, 3], always at the fixed height.
        Vector3 pos = new Vector3((UnityEngine.Random.value - 0.5f) * 2 * radiusLightPositionRange, height, (UnityEngine.Random.value - 0.5f) * 2 * radiusLightPositionRange);
        // Subtracting pos turns a random point at y 0 into the direction from the light to that
        // point, so the light points downward while height is positive.
        Vector3 randomDirLight = new Vector3((UnityEngine.Random.value - 0.5f) * 2 * radiusLightTargetRange, 0, (UnityEngine.Random.value - 0.5f) * 2 * radiusLightTargetRange) - pos;

        Quaternion rot = Quaternion.LookRotation(randomDirLight);
        tweaner_Position.Ease(null, pos, tweanyTyp, animationDuration);
        tweaner_rotation.Ease(null, rot, tweanyTyp, animationDuration);
    }

    void OnChangePosition(Vector3 pos) => transLight.localPosition = pos;
    void OnChangeRotation(Quaternion rot) => transLight.localRotation = rot;
}
