/*
 * Data asset for one enemy type: normal and metallic prefabs, size, height, speed, mass, hit point
 * multiplier, sprite and scrap metal dropped.
 */
namespace SO
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "Enemy", menuName = "SO/Enemy", order = 1)]
    public class Enemy : ScriptableObject
    {
        public GameObject objPrefab_normal;
        public GameObject objPrefab_metall;
        public float Radius;
        public float InitialHpMuliplayer;
        public float MovementSpeed;
        public float Height;
        public float Mass;
        public Sprite sprite;


        /// <summary>
        /// Hidden from the inspector, so the index is assigned by code.
        /// </summary>
        [HideInInspector] public int TypIdx;
        public double scrapMetallDropAmount;
    }

}
