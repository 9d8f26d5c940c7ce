/*
 * Opens and closes the energy tutorial popup; both methods set IsOpen along with the panel, and
 * Start closes it so it begins hidden.
 */
using TMPro;
using static Tweany;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class EnergiePopupTutorial : MonoBehaviour
    {
        [SerializeField] private GameObject objMainPannel;

        //----------------
        public bool IsOpen { get; private set; }

        //---------------------------------
        void Start()
        {
            Close();
        }

        //---------------------------------
        public void MainOpenUI()
        {
            IsOpen = true;
            objMainPannel.SetActive(true);
        }
        public void Close()
        {
            IsOpen = false;
            objMainPannel.SetActive(false);
        }


    }
}
