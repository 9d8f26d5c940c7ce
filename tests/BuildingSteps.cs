using System.Linq;
using UnityEngine;
using Player;

namespace Game.Tests
{
    /// <summary>
    /// Building steps through the real input path: the mouse is put on the screen point under a grid cell
    /// (through the scene's camera), buttons are pressed and released over frames.
    /// </summary>
    public static class BuildingSteps
    {
        /// <summary>The centre of a grid cell on the ground plane.</summary>
        public static Vector3 Cell(float x, float y) => new Vector3(x + 0.5f, 0, y + 0.5f);

        /// <summary>Puts the mouse over that ground point and runs a frame.</summary>
        public static void MouseAt(Logic.TowerDefence td, Vector3 ground)
        {
            Input.SetMousePosition(td.cam.WorldToScreenPoint(ground));
            Host.Frame();
        }

        /// <summary>A still click (0 left, 1 right) on that ground point.</summary>
        public static void Click(Logic.TowerDefence td, int button, Vector3 ground)
        {
            MouseAt(td, ground);
            Input.SetMouseButton(button, true);
            Host.Frame();
            Input.SetMouseButton(button, false);
            Host.Frame();
        }

        /// <summary>Starts the next wave and waits for its flow field, which the game computes in a background task:
        /// frames here take no real time, so without the wait the first enemies find no field yet.</summary>
        public static void StartWave(Logic.TowerDefence td)
        {
            td.mainUi.Clicker.BTN_StartNextWave();
            Host.Frame();
            ((System.Threading.Tasks.Task)td.flowFieldManager.Get("currentTask"))?.Wait();
        }

        /// <summary>The ground point in the middle of the screen (the camera's look-at point).</summary>
        public static Vector3 LookAt(Camera cam)
        {
            var t = cam.transform;
            return t.position + t.forward * (-t.position.y / t.forward.y);
        }

        /// <summary>Closes the shortcut help, buys the first tower (a Sniper) in the shop and closes it; the camera settles.</summary>
        public static Logic.Tower BuyFirstSniper(Logic.TowerDefence td)
        {
            td.mainUi.keybordShurtcuts.Close();
            var slot = ShopSlot(td, "SNIPER");
            slot.BTN_Buy();
            slot.BTN_Buy();
            td.mainUi.MasterMenu.BTN_Close();
            Host.RunSeconds(1);
            return td.buildingManager.BoughtTowers.Single();
        }

        public static UI.MaseterMenu_Slot_Tower ShopSlot(Logic.TowerDefence td, string name) =>
            Object.FindObjectsByType<UI.MaseterMenu_Slot_Tower>(FindObjectsSortMode.None).Single(s => s.sobj.name == name);

        /// <summary>Places the building through its inventory slot: hover mode, the mouse on the footprint's centre, a still left click.</summary>
        public static void Place(Logic.TowerDefence td, Logic.Building building, int x, int y)
        {
            InventarSlot(td, building).BTN_Place();
            Click(td, 0, new Vector3(x + building.Hover_W / 2f, 0, y + building.Hover_H / 2f));
        }

        public static UI.BuildingInventar_Slot InventarSlot(Logic.TowerDefence td, Logic.Building building) =>
            Object.FindObjectsByType<UI.BuildingInventar_Slot>(FindObjectsSortMode.None).Single(s => s.Building == building);
    }
}
