/*
 * One row of the load list: Bind stores the save name, shows it and keeps both callbacks. Clicking
 * runs onOpen, while delete hands onDelete and the name to the confirmation panel instead of
 * deleting directly.
 */
using System;
using TMPro;
using UnityEngine;
namespace TitelScreen
{
    public class Slot_loadGame : MonoBehaviour
    {
        [SerializeField] TMP_Text txt_name;
        private Pannel_RlyDelete pannel_RlyDelete;

        private Action onOpen, onDelete;
        private string fileName;

        public void Bind(string name, Action onOpen, Action onDelete, Pannel_RlyDelete pannel_RlyDelete)
        {
            this.fileName = name; this.onOpen = onOpen; this.onDelete = onDelete; this.pannel_RlyDelete = pannel_RlyDelete;
            txt_name.text = name;
        }

        public void BTN_OnClick() => onOpen();
        public void BTN_OnDelete() => pannel_RlyDelete.Open(onDelete, fileName);

    }
}
