/*
 * Plays a recoil animation for a glue gun tower. Shoot eases a progress value from 0 to 1 over the
 * bound tower's ReloadSpeed. Each step maps that value through a curve, which slides the barrel
 * along local x and stretches the front tube on x. Bind must be called before Shoot.
 */
using Logic.Towers;
using UnityEngine;

public class GlueGunAnimation : MonoBehaviour
{
    [SerializeField] AnimationCurve anic;
    [SerializeField] float weiteseteDistance;
    [SerializeField] float weitesterScale;

    [SerializeField] Transform trans_rohreForne;
    [SerializeField] Transform trans_barrel;

    GlueGun glueGun;

    Tweany.TweanerG<float> tweaner;


    public void Bind(GlueGun glueGun)
    {
        this.glueGun = glueGun;
    }
    void Awake()
    {
        tweaner = new Tweany.TweanerG<float>(0, OnChange);
    }

    float ReloadTime => glueGun.ReloadSpeed;

    public void Shoot()
    {
        tweaner.Ease(0, 1, TweanyTyp.Linear, ReloadTime);
    }

    void OnChange(float proAnimation)
    {
        float percentage = anic.Evaluate(proAnimation);

        // LerpUnclamped lets curve values outside 0..1 overshoot the configured distance and
        // scale.
        float pos = Mathf.LerpUnclamped(0, weiteseteDistance, percentage);
        float size = Mathf.LerpUnclamped(1, weitesterScale, percentage);

        trans_barrel.localPosition = new Vector3(pos, 0, 0);
        trans_rohreForne.localScale = new Vector3(size, 1, 1);
    }
}
