/*
 * Base class for a panel bound to one data object. Having non-null data is what makes it count as
 * open. Subclasses fill in the open, close and per-frame refresh hooks. MyUpdate has to be called
 * from outside and only refreshes while the panel is open.
 */
namespace UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class ReferencePannel<T> : MonoBehaviour
        where T : class
    {
        [SerializeField] private GameObject obj_mainPannel;

        protected T data;
        public bool IsPannelOpen => data != null;


        protected abstract void OnOpenRefresh();

        protected abstract void OnCloseRefresh();

        protected abstract void LoopRefresh();


        /// <summary>
        /// Closes first, so OnCloseRefresh still sees the previous data before it is replaced and
        /// OnOpenRefresh runs with the new data.
        /// </summary>
        public void MainOpenUI(T data)
        {
            MainCloseUI();

            this.data = data;
            obj_mainPannel.SetActive(true);
            OnOpenRefresh();
        }
        /// <summary>
        /// OnCloseRefresh runs before data is cleared, and it also runs when no panel was open.
        /// </summary>
        public void MainCloseUI()
        {
            obj_mainPannel.SetActive(false);
            OnCloseRefresh();
            this.data = null;
        }

        public void MyUpdate()
        {
            if (data != null)
            {
                LoopRefresh();
            }
        }
    }

}
