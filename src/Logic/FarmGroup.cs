/*
 * Runs one group of identical farms that turn scrap metal into metal in timed batches. The farm
 * count drives the batch time and batch output through Balancing. Each frame, Update first runs
 * the nested Interaction for hover and click handling. If at least one farm is owned, it starts a
 * batch by taking scrap from the Inventar and advances the batch timer. The timer delivers metal
 * when it passes ProductionTime. The nested Renderer draws one instanced mesh per farm, and
 * Dispose must be called to unhook the input events and destroy the scene objects that Interaction
 * creates.
 */
using UI;

using System;
using UnityEngine;
using UnityEngine.Events;
using static SaveData;

namespace Logic
{
	public class FarmGroup
	{
		/// <summary>
		/// Upper bound on how many batches UpdateFarming may finish in a single frame.
		/// </summary>
		const int SAFTY_LOOP_COUNT = 1000;

		Inventar inventar;

		public SO.Farm SOBJ { get; private set; }
		public readonly Get.Rectangle rect;

		public int farmGroupIdx { get; private set; }

		public long FarmCount { get; private set; }
		public double ProductionTime { get; private set; }
		public double InputCount { get; private set; }
		public double OutputCount { get; private set; }

		public float PercentageWorkload { get; private set; }
		public double CurrentProductionTimer { get; private set; }
		public double CurrentProductionOutputAmmount { get; private set; }
		public bool AreFarmsActive { get; private set; }

		public double TotalProducedAmount { get; private set; }

		/// <summary>
		/// Fraction of the running batch that has elapsed, for example 1.5 s of a 3 s
		/// ProductionTime gives 0.5; it is 0 while no batch runs.
		/// </summary>
		public float Progress
		{
			get
			{
				if (AreFarmsActive)
				{
					return Mathf.Clamp01((float)(CurrentProductionTimer / ProductionTime));
				}
				else
				{
					return 0;
				}
			}
		}

		readonly QuestManager questManager;


		Renderer renderer;
		Interaction interaction;

		public FarmGroup(Inventar inventar, SO.Farm sobj, int farmGroupIdx, MainUI mainUi, InputSheet inputSheet, Get.Rectangle rect, PrefabManager prefabManager,QuestManager questManager)
		{
			this.inventar = inventar;
			SOBJ = sobj;
			this.farmGroupIdx = farmGroupIdx;
			this.rect = rect;
			this.questManager = questManager;

			// The renderer's matrix array stays null until Refresh runs on a purchase or on
			// loading a save, and UpdateRendering skips drawing until then.
			renderer = new Renderer(sobj, rect,this);
			interaction = new Interaction(this,inventar, sobj, mainUi, inputSheet, rect, prefabManager);

			FarmCount = 0;
			// Sets ProductionTime and OutputCount for zero farms, so they have values before any
			// save is applied.
			RecalculateUpgrades();
		}

		/// <summary>
		/// Only the runtime state is stored in the save; ProductionTime, OutputCount and InputCount
		/// are derived again from the restored FarmCount, and the instance matrices are rebuilt for
		/// it.
		/// </summary>
		public void SpredSaveData(SaveData.Game.FarmGroup data)
		{
			FarmCount = data.FarmCount;
			PercentageWorkload = data.PercentageWorkload;
			CurrentProductionTimer = data.CurrentProductionTimer;
			CurrentProductionOutputAmmount = data.CurrentProductionAmmount;
			AreFarmsActive = data.AreFarmsActive;
			TotalProducedAmount = data.TotalProducedAmount;
			RecalculateUpgrades();
			renderer.Refresh();
		}
		public void CloectSaveData(SaveData.Game.FarmGroup data)
		{
			data.FarmCount = FarmCount;
			data.PercentageWorkload = PercentageWorkload;
			data.CurrentProductionTimer = CurrentProductionTimer;
			data.CurrentProductionAmmount = CurrentProductionOutputAmmount;
			data.AreFarmsActive = AreFarmsActive;
			data.TotalProducedAmount = TotalProducedAmount;
		}

		void RecalculateUpgrades()
		{
			// Both the batch duration and the metal per full batch depend only on the farm
			// definition and the current FarmCount.
			Balancing.CC.Farm.ProductionTimeAndAmmount(SOBJ, FarmCount, out double prTime, out double prAmmount);

			ProductionTime = prTime;
			OutputCount = prAmmount;
			// Scrap metal a full batch would consume.
			InputCount = OutputCount * Balancing.scrapMetalToMetalFactor;
		}

		public bool TryBuyFarm()
		{



			// Offset 0 prices the farm that would become number FarmCount + 1.
			bool bought = inventar.TryTake(GetNextFarmPrice(0), Inventar.ResourceTyp.Metal);
			if (bought)
			{
				FarmCount++;
				// Runs after the increment so the new farm gets an instance, and before the
				// recalculation, which does not affect the layout.
				renderer.Refresh();
				RecalculateUpgrades();
				// Receives the new count, so the first purchase reports 1.
				questManager.OnBuyFarm(farmGroupIdx, FarmCount);

			}
			return bought;
		}
		public bool CanByFarm()
		{
			return inventar.GetResourceAmount(Inventar.ResourceTyp.Metal) >= GetNextFarmPrice(0);


		}

		/// <summary>
		/// Offset counts farms beyond the current count, so a caller can sum the prices of several
		/// purchases in a row: 0 is the next farm, 1 the one after it.
		/// </summary>
		public double GetNextFarmPrice(int offset)
		{
			return Balancing.CC.Farm.LvlUpPrice(SOBJ, FarmCount + offset, farmGroupIdx);
		}

		public void Update()
		{
			interaction.Update();

			// Without farms, no scrap is taken and no timer runs; hover and click handling still
			// runs above.
			if (FarmCount > 0)
			{
				TryStartFarming();

				if (AreFarmsActive)
				{
					UpdateFarming();
				}

			}
		}

		private void TryStartFarming()
		{
			if (!AreFarmsActive)
			{
				// Takes only as much scrap as the available stock supports, up to a full batch,
				// and gets back the metal this batch will yield; Inventar returns 0 and takes
				// nothing when less than about one metal is affordable.
				CurrentProductionOutputAmmount = inventar.TryTakeScrapMetalBasedOnMetalAcmount(OutputCount, Balancing.scrapMetalToMetalFactor);

				if (CurrentProductionOutputAmmount >= 0.1f)
				{
					AreFarmsActive = true;
					// Example: OutputCount 10 but scrap for only 4 metal gives a workload of 0.4;
					// a partial batch still takes the full ProductionTime.
					PercentageWorkload = Mathf.Clamp01((float)CurrentProductionOutputAmmount / (float)OutputCount);
				}
			}
		}
		private void UpdateFarming()
		{
			// The timer is not reset when a batch ends; its leftover carries into the next batch.
			CurrentProductionTimer += Time.deltaTime;

			int i = 0;
			// A long frame can span several short batches, for example 0.05 s of frame time with a
			// ProductionTime of 0.01 s finishes up to five batches here.
			for (; i < SAFTY_LOOP_COUNT; i++)
			{
				if (CurrentProductionTimer >= ProductionTime)
				{
					CurrentProductionTimer -= ProductionTime;
					inventar.AddResourceAmount(CurrentProductionOutputAmmount, Inventar.ResourceTyp.Metal);
					TotalProducedAmount += CurrentProductionOutputAmmount;
					CurrentProductionOutputAmmount = 0;
					AreFarmsActive = false;
					// Chains the next batch at once, so production continues without waiting for
					// the next frame.
					TryStartFarming();
				}
				// Stops when no new batch could start or when the leftover no longer exceeds one
				// batch; any leftover remains in CurrentProductionTimer.
				if (!AreFarmsActive || CurrentProductionTimer <= ProductionTime)
				{
					break;
				}
			}
			// Reaching the bound means time is still left over; it stays on the timer for the next
			// frame.
			if (i == SAFTY_LOOP_COUNT)
			{
				Debug.LogError("for schleife hat nict ausgereicht");
			}
		}

		public void UpdateRendering()
		{
			renderer.UpdateRendering();
		}
		public void Dispose()
		{
			interaction.Dispose();
		}

		public class Renderer
		{
			/// <summary>
			/// Caps the number of drawn instances at 500, whatever FarmCount is.
			/// </summary>
			const int MAX_COUNT = 500;
			const float MAIN_OFFSET_X = -2;


			SO.Farm SOBJ;
			Material material;
			Mesh mesh;
			public Matrix4x4[] matrixs;

			Quaternion rotation;
			Vector3 scale;
			Get.Rectangle rect;

			readonly FarmGroup farmGroup;

			public Renderer(SO.Farm sobj, Get.Rectangle rect, FarmGroup farmGroup)
			{
				this.rect = rect;
				this.farmGroup = farmGroup;
				SOBJ = sobj;


				// Scale, rotation, mesh and material all come from the farm's prefab, so every
				// instance looks like that prefab.
				scale = sobj.ObjPrefab.transform.localScale * sobj.scaleMultiplayer;
				rotation = sobj.ObjPrefab.transform.rotation;

				mesh = sobj.ObjPrefab.GetComponent<MeshFilter>().sharedMesh;
				material = sobj.ObjPrefab.GetComponent<MeshRenderer>().sharedMaterial;


			}

			public void Refresh()
			{
				// Every matrix is rebuilt from scratch, so this must be called after any FarmCount
				// change.
				long sliceCount = System.Math.Min(MAX_COUNT, farmGroup.FarmCount);
				matrixs = new Matrix4x4[sliceCount];
				int r = 0;
				int c = 0;
				for (int i = 0; i < matrixs.Length; i++)
				{
					// r steps along z inside a row of RowSize farms, and c steps columns toward
					// negative x.
					var pos = new Vector3(-SOBJ.ArrayOffset.x * c, 0, SOBJ.ArrayOffset.y * r);

					pos.z += rect.Bottom + SOBJ.paddingLeft;

					pos.x += rect.Right + MAIN_OFFSET_X;


					matrixs[i].SetTRS(pos, rotation, scale);
					r++;
					if (r == SOBJ.RowSize)
					{
						r = 0;
						c++;
					}
					// Every 50 instances also starts a new column. With RowSize 10, i = 49 wraps
					// the row (c becomes 5) and then this step raises c to 6, leaving an empty
					// column between blocks of 50.
					if (i % 50 == 49)
					{
						c++;
						r = 0;
					}
				}

			}

			public void UpdateRendering()
			{
				if (matrixs == null || matrixs.Length == 0)
					return;

				// Draws all farms of this group with one call using submesh 0.
				Graphics.DrawMeshInstanced(mesh, 0, material, matrixs);
			}
		}

		public class Interaction
		{
			/// <summary>
			/// Components above 1 brighten the highlight beyond the base colour for a selected
			/// group.
			/// </summary>
			readonly Color ColSelected = new Color(2, 2, 2, 1);
			readonly Color ColHoverd = new Color(0.5f, 0.5f, 0.5f, 1);

			readonly FarmGroup farmGroup;
			readonly Inventar inventar;
			readonly SO.Farm sobj;
			readonly MainUI mainUi;
			readonly InputSheet inputSheet;

			Get.Rectangle rect;

			GameObject selectObjVisualtistion;
			GameObject untergrund;
			Material material;

			bool isActive;

			public Interaction(FarmGroup farmGroup, Inventar inventar, SO.Farm sobj, MainUI mainUi, InputSheet inputSheet, Get.Rectangle rect, PrefabManager prefabManager)
			{
				this.farmGroup = farmGroup;
				this.inventar = inventar;
				this.sobj = sobj;
				this.mainUi = mainUi;
				this.inputSheet = inputSheet;
				this.rect = rect;


				// Must be removed again in Dispose, as must the ground object created below.
				selectObjVisualtistion = GameObject.Instantiate(prefabManager.instObj_Farm_Selected);
				// The highlight is lifted 0.01 above the ground object placed at height 0 below.
				selectObjVisualtistion.transform.position = new Vector3(rect.Right, 0.01f, rect.Bottom);

				selectObjVisualtistion.transform.localScale = new Vector3(1, 5, rect.Height);
				selectObjVisualtistion.SetActive(false);
				selectObjVisualtistion.transform.SetParent(prefabManager.transParentFarm);

				// Unity's Renderer.material returns a per-object material instance, so colour
				// changes affect only this highlight.
				material = selectObjVisualtistion.GetComponent<MeshRenderer>().material;
				// Even and odd group indices alternate between two ground prefabs.
				GameObject g = GameObject.Instantiate(farmGroup.farmGroupIdx % 2 == 0 ? prefabManager.instObj_Farm_Untergrund1 : prefabManager.instObj_Farm_Untergrund2);
				untergrund = g;

				g.transform.position = new Vector3(rect.Right, 0, rect.Bottom);
				g.transform.localScale = new Vector3(1000, 5, rect.Height);
				g.transform.SetParent(prefabManager.transParentFarm);


				// Every group receives every 3D click. The early handler closes whatever this
				// group had open, and the late handler opens the group under the mouse, so
				// switching groups relies on OnClickIn3D being raised before OnClickIn3D_Late.
				inputSheet.OnClickIn3D += OnClickIn3D;
				inputSheet.OnClickIn3D_Late += OnClickIn3D_Late;
			}

			public void Update()
			{
				// While hovered, the highlight is grey, or bright if this group is selected.
				// Without hover it stays visible only while selected.
				if (IsMouseOnFarm())
				{
					var hoverColor = isActive ? ColSelected : ColHoverd;
					material.color = hoverColor;
					selectObjVisualtistion.SetActive(true);
				}
				else
				{
					selectObjVisualtistion.SetActive(isActive);
					if (isActive)
					{
						material.color = ColSelected;

					}
				}
			}

			void OnClickIn3D()
			{
				Close();
			}
			void OnClickIn3D_Late()
			{
				if (IsMouseOnFarm())
				{
					mainUi.Farm.MainOpenUI(farmGroup);
					isActive = true;
				}

			}
			void Close()
			{
				// Only the group that opened the farm UI closes it, so the other groups' Close
				// calls on the same click leave it alone.
				if (isActive)
				{
					isActive = false;
					mainUi.Farm.MainCloseUI();
				}
			}

			public void Dispose()
			{
				Close();
				GameObject.Destroy(selectObjVisualtistion);
				GameObject.Destroy(untergrund);
				inputSheet.OnClickIn3D -= OnClickIn3D;
				inputSheet.OnClickIn3D_Late -= OnClickIn3D_Late;
			}



			bool IsMouseOnFarm()
			{
				// The 3D mouse hit is reduced to its x and z coordinates before the rectangle
				// test.
				if (inputSheet.td.MouseIntersectionPoint.HasValue)
				{
					Vector3 v = inputSheet.td.MouseIntersectionPoint.Value;
					Vector2 v2 = new Vector2(v.x, v.z);
					if (rect.Contains(v2))
					{
						return true;
					}
				}
				return false;
			}
		}

	}
}
