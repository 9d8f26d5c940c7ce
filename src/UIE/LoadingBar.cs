using UnityEngine;
using UnityEngine.UI;

namespace UIE
{
    /// <summary>
    /// Progress bar: the fill image shows the share set through Progress.
    /// </summary>
    public class LoadingBar : MonoBehaviour
    {
        [SerializeField] private Image img_fill;

        /// <summary>
        /// 0 is empty and 1 is full.
        /// </summary>
        public float Progress
        {
            set => img_fill.fillAmount = value;
        }
    }
}
