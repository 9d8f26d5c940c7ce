/*
 * Base asset for anything placed on the grid: the object to instantiate and its width and height.
 */
namespace SO
{
    using UnityEngine;

    public class PlacableObject : ScriptableObject
    {
        /// <summary>
        /// Both headers are drawn above InstObj in the inspector.
        /// </summary>
        [Header("Achtung: Name muss einzigartig sein")]
        [Header("PLACABLE OBJECT")]
        public GameObject InstObj;
        public int With;
        public int Height;
    }

}
