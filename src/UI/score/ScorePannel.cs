using System;
using System.Collections;
using UnityEngine;

namespace UI.score
{
    /// <summary>
    /// Base of the end-of-run panels that UI.HighscoreUploader chains. A panel shows itself on
    /// Open, closes itself when it is done and only then calls the next step; Close drops a
    /// pending step.
    /// </summary>
    public abstract class ScorePannel : MonoBehaviour
    {
        [SerializeField] private GameObject objMainPannel;
        [SerializeField] private float displayDuration = 2f;

        /// <summary>
        /// Raised by every Show and Close, so a step started before the latest one is dropped.
        /// </summary>
        private int showIdx;

        protected int Show()
        {
            objMainPannel.SetActive(true);
            return ++showIdx;
        }

        public void Close()
        {
            showIdx++;
            objMainPannel.SetActive(false);
        }

        /// <summary>
        /// Closes and runs next, unless the panel was closed or opened again since the Show that
        /// returned showIdx.
        /// </summary>
        protected void Finish(int showIdx, Action next)
        {
            if (showIdx != this.showIdx)
                return;

            Close();
            next();
        }

        protected void FinishAfterDisplay(int showIdx, Action next)
        {
            StartCoroutine(Coroutine_FinishAfterDisplay(showIdx, next));
        }

        private IEnumerator Coroutine_FinishAfterDisplay(int showIdx, Action next)
        {
            yield return new WaitForSeconds(displayDuration);

            Finish(showIdx, next);
        }
    }
}
