/*
 * Switches between the main, new-game and load panels. The current panel closes and receives the
 * target's Opne as its close callback, so the next panel opens only after the close animation
 * ends. Asking for the current panel does nothing.
 */
using System;
using UnityEngine;
namespace TitelScreen
{
    public class Switcher : MonoBehaviour
    {
        public const float SWITCH_DURATION = 0.2f;

        [SerializeField] OpenClosePannelAnimationHandler pannel_main, pannel_newGame, panne_loadGame;

        public enum E_Pannel { main, newGame, loadGame, language };
        private E_Pannel currentPannel = E_Pannel.main;

        public void Switch(E_Pannel e_Pannel)
        {
            if (e_Pannel != currentPannel)
            {
                Action openingAction = null;

                if (e_Pannel == E_Pannel.main) openingAction = pannel_main.Opne;
                else if (e_Pannel == E_Pannel.newGame) openingAction = pannel_newGame.Opne;
                else if (e_Pannel == E_Pannel.loadGame) openingAction = panne_loadGame.Opne;

                else throw new Exception("not found");

                if (currentPannel == E_Pannel.main) { pannel_main.Close(openingAction); }
                if (currentPannel == E_Pannel.newGame) { pannel_newGame.Close(openingAction); }
                if (currentPannel == E_Pannel.loadGame) { panne_loadGame.Close(openingAction); }


                // Set at once, before the close animation finishes.
                currentPannel = e_Pannel;
            }
        }



    }
}
