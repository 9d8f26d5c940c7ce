/*
 * Creates one FarmGroup per farm definition from the PrefabManager. It places their rectangles
 * side by side, each starting where the previous one ends. It also passes the per-frame logic,
 * rendering, disposal and save data on to every group by index. The remaining members answer
 * unlock and camera questions across all groups.
 */
using static SaveData;
using System.Linq;
using UI;
using UnityEngine;

namespace Logic
{
    public class FarmGroupManager : ISaveable_Game
	{
		const float RECT_HEIGHT = -10000000;
		const float FARM_POSITION_Y = -16;



		public PrefabManager PrefabManager { get; }
		FarmGroup[] farmGroups;


		public FarmGroupManager(PrefabManager prefabManager, Inventar inventar, MainUI mainUi, InputSheet inputSheet,QuestManager questManager)
		{

			farmGroups = new FarmGroup[prefabManager.GetFarmCount()];
			float currentPosX = 0;
			for (int i = 0; i < farmGroups.Length; i++)
			{
				var sobj = prefabManager.GetFarm(i);
				// Width covers the padding plus RowSize - 1 gaps of ArrayOffset.y; for example
				// paddings 1 and 1, an offset of 2 and a RowSize of 5 give 1 + 8 + 1 = 10, and the
				// next group starts 10 further on.
				float width = sobj.paddingLeft + (sobj.ArrayOffset.y * (sobj.RowSize - 1)) + sobj.paddingRight;
				var rect = new Get.Rectangle(FARM_POSITION_Y, currentPosX, FARM_POSITION_Y + RECT_HEIGHT, currentPosX + width);

				farmGroups[i] = new FarmGroup(inventar, sobj, i, mainUi, inputSheet, rect, prefabManager,questManager);
				currentPosX += width;
			}
			PrefabManager = prefabManager;
		}

		public void UpdateLogic()
		{
			foreach (var item in farmGroups)
			{
				item.Update();
			}

		}

		public void UpdateRendering()
		{
			for (int i = 0; i < farmGroups.Length; i++)
			{
				farmGroups[i].UpdateRendering();
			}
		}

		public void Dispose()
		{
			foreach (var item in farmGroups)
			{
				item.Dispose();
			}
		}

		public void CollectSaveData(SaveData.Game saveData)
		{
			// Clearing first keeps repeated saves from appending duplicate entries.
			saveData.FarmGroups.Clear();
			for (int i = 0; i < farmGroups.Length; i++)
			{
				var data = new SaveData.Game.FarmGroup();
				farmGroups[i].CloectSaveData(data);
				saveData.FarmGroups.Add(data);
			}
		}

		public void SpredSaveData(SaveData.Game saveData)
		{
			// An empty list leaves every group in its freshly built state.
			if (saveData.FarmGroups.Count == 0)
				return;

			// Entries are matched to groups by position, so a differing count is rejected before
			// any group is changed.
			if (farmGroups.Length != saveData.FarmGroups.Count)
			{
				throw new System.Exception("anzahl mus uebereinstimmen");
			}

			for (int i = 0; i < farmGroups.Length; i++)
			{
				farmGroups[i].SpredSaveData(saveData.FarmGroups[i]);
			}
		}

		public bool CanBuyAnyFarm()
		{
			for (int i = 0; i < farmGroups.Length; i++)
			{
				if (farmGroups[i].CanByFarm())
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Uses the same test as CanFarmGroupBeUnlocked; that method also reports the lowest
		/// matching index.
		/// </summary>
		public bool CanUnlockNextFarmGroup => farmGroups.Any(g => g.FarmCount == 0 && g.CanByFarm());

		public long FirstFarmCount => farmGroups[0].FarmCount;

		public FarmGroup GetRandomFramGroup => farmGroups[Random.Range(0, farmGroups.Length)];

		public bool CanFarmGroupBeUnlocked(out int farmGroupIdx)
		{
			farmGroupIdx = -1;
			for (int i = 0; i < farmGroups.Length; i++)
			{
				if (farmGroups[i].FarmCount == 0 && farmGroups[i].CanByFarm())
				{
					farmGroupIdx = i;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns the highest index with at least one farm, or -1 when no group has any.
		/// </summary>
		public int GetMaxFarmGroupThatHasAltLeastOnFarm()
		{
			for (int i = farmGroups.Length - 1; i >= 0; i--)
			{
				if (farmGroups[i].FarmCount > 0)
				{
					return i;
				}
			}
			return -1;
		}


		public float GetCamYPos(int farmGroupIdx)
		{
			return farmGroups[farmGroupIdx].rect.Center.y;

		}
	}
}
