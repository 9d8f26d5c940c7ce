/*
 * Data asset for a farm: its prefab, how long and how much it produces, and the grid layout
 * (spacing, row size, side padding, scale factor) used to place its buildings.
 */
namespace SO
{
    using UnityEngine;


    [CreateAssetMenu(fileName = "Farm", menuName = "SO/Farm", order = 1)]
    public class Farm : ScriptableObject
    {
        public GameObject ObjPrefab;
        /// <summary>
        /// Both production values are doubles.
        /// </summary>
        public double ProductionTime;
        public double ProductionAmmount;
        [Tooltip("Ist der abstand zischen jedem einzelnen gebaeude")] public Vector2 ArrayOffset;

        [Tooltip("Damit man weiss, wie viel gebaeude maximal in einer reihe passen, um die naechste anfangen zu koennen")] public int RowSize;

        [Tooltip("padding gibt an, wie viel offset die anderen farmen haben sollen (es wird von links nach rechts betrachtet)")] public float paddingLeft;
        public float paddingRight;
        [Tooltip("das ist nicht die scale selbst, sonder mulitpliziert diese mit den prafab scale")] public float scaleMultiplayer = 1f;
    }
}
