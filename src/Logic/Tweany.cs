/*
 * Names tween target modes and easing curves; which curve each value selects is decided where the
 * enums are consumed. I_Projectiel lists the callbacks a projectile receives: spawning, moving to
 * a new position, hitting an enemy or the ground, and dissolving.
 */
using TMPro;
using UnityEngine;


public enum TweanyMode
{
    localScale,
    postion,
    localPostion,
    rotate,
    localRotate
}

public enum TweanyTyp
{
    Linear,

    EaseInSine,
    EaseOutSine,
    EaseInOutSine,

    EaseInQuad,
    EaseOutQuad,
    EaseInOutQuad,

    EaseInCubic,
    EaseOutCubic,
    EaseInOutCubic,

    EaseInQuart,
    EaseOutQuart,
    EaseInOutQuart,

    EaseInQuint,
    EaseOutQuint,
    EaseInOutQuint,

    EaseInExpo,
    EaseOutExpo,
    EaseInOutExpo,

    EaseInBack,
    EaseOutBack,
    EaseInOutBack
}

namespace Logic
{
    namespace Projectile
    {
        public interface I_Projectiel
        {
            void Spawn(Vector3 spawnPos, Quaternion currentForwardQuaternion);
            void OnNewPosition(Vector3 newPos, Quaternion currentForwardQuaternion);
            void OnCollideWithEnemy(Vector3 pos, int enemyIdx);
            void OnCollideWithGround(Vector3 pos);
            void OnDisolve();
        }
    }
}
