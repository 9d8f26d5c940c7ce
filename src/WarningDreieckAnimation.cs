/*
 * Plays a five-second one-shot animation and then destroys its own object. Progress rises from 0
 * to 1 over that time. Three curves, each with a multiplier, turn it into uniform scale, a
 * vertical offset from the start position and a world yaw.
 */
using UnityEngine;

public class WarningDreieckAnimation : MonoBehaviour
{
    private const float ANIMATION_DURATION = 5;
    [SerializeField] AnimationCurve anic_size;
    [SerializeField] AnimationCurve anic_Height;
    [SerializeField] AnimationCurve anic_Rotation;
    [SerializeField] float sizeMulti;
    [SerializeField] float geightMulti;
    [SerializeField] float rotationMulti;

    Vector3 startPostion;
    float pro;
    // Start is called before the first frame update
    void Start()
    {
        // Captured once so the height offset is added to the original position rather than
        // building up frame after frame.
        startPostion = transform.localPosition;
        pro = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // At 60 fps each frame adds about 0.0033; once pro passes 1 after about 5 seconds, the
        // object is destroyed before that frame's pose is applied.
        pro += Time.deltaTime / ANIMATION_DURATION;
        if (pro > 1)
        {
            Destroy(gameObject);
            return;
        }

        float size = anic_size.Evaluate(pro) * sizeMulti;
        float height = anic_Height.Evaluate(pro) * geightMulti;
        float rotation = anic_Rotation.Evaluate(pro) * rotationMulti;
        transform.localScale = new Vector3(size, size, size);
        transform.localPosition = startPostion + new Vector3(0, height, 0);
        // Setting world euler angles makes the final rotation pure yaw, whatever the parent's
        // rotation.
        transform.eulerAngles = new Vector3(0, rotation, 0);
    }
}
