/*
 * Open stores a callback and a file name and shows the panel. Close runs on Awake and after either
 * button, clearing the callback and hiding the panel. So each BTN_Delete needs an Open before it.
 */
using System;
using TMPro;
using UnityEngine;

namespace TitelScreen
{
    /// <summary>
    /// "Really delete?" confirmation for one save. The delete action runs only through BTN_Delete.
    /// </summary>
    public class Pannel_RlyDelete : MonoBehaviour
    {
        [SerializeField] private GameObject objMainPannel;
        [SerializeField] private TMP_Text txt_fileName;

        private Action onDelete;

        private void Awake()
        {
            Close();
        }

        public void Open(Action onDelete, string fileName)
        {
            this.onDelete = onDelete;
            txt_fileName.text = fileName;
            objMainPannel.SetActive(true);
        }

        public void BTN_Delete()
        {
            onDelete();
            Close();
        }

        public void BTN_Cancel()
        {
            Close();
        }

        private void Close()
        {
            // Clearing the callback stops it from outliving the Open that supplied it.
            onDelete = null;
            objMainPannel.SetActive(false);
        }
    }
}
