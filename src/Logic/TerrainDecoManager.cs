/*
 * Scatters grass fields, coloured grass and flowers once, at construction, over a fixed rectangle.
 * It keeps points that fall where a noise value is at least 0.5 and outside every rectangle listed
 * under the no-grass parent object. Each set of points becomes rotation and scale matrices held by
 * a GpuInstancingHandler, and UpdateRendering draws all of them each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Logic
{
    public class TerrainDecoManager
	{
		private readonly Camera cam;
		private readonly PrefabManager prefabManager;
		Get.Rectangle rectangle = new Get.Rectangle(-110, -110, 150, 230);

		GpuInstancingHandler[] gpuInstancingHandlers_coloredGrass;
		GpuInstancingHandler[] gpuInstancingHandlers_flowers;
		GpuInstancingHandler gpuInstancingHandlers_Grass;
		System.Collections.Generic.List<Get.Rectangle> noGraßSpownRectangles;

		public TerrainDecoManager(Camera cam, PrefabManager prefabManager)
		{
			this.cam = cam;
			this.prefabManager = prefabManager;

			gpuInstancingHandlers_coloredGrass = new GpuInstancingHandler[prefabManager.instObj_terrain_grassColored.Length];
			for (int i = 0; i < gpuInstancingHandlers_coloredGrass.Length; i++)
			{
				gpuInstancingHandlers_coloredGrass[i] = new GpuInstancingHandler(prefabManager.instObj_terrain_grassColored[i]);
			}
			
			gpuInstancingHandlers_flowers = new GpuInstancingHandler[prefabManager.instObj_terrain_flowers.Length];
			for (int i = 0; i < gpuInstancingHandlers_flowers.Length; i++)
			{
				gpuInstancingHandlers_flowers[i] = new GpuInstancingHandler(prefabManager.instObj_terrain_flowers[i]);
			}
			

			gpuInstancingHandlers_Grass = new GpuInstancingHandler(prefabManager.instObj_terrain_grassField);
			noGraßSpownRectangles = new System.Collections.Generic.List<Get.Rectangle>();
			// Each child of the no-grass parent must carry a Gizmos_Rect, which supplies one
			// excluded rectangle.
			for (int i = 0; i < prefabManager.transParent_NoGrassSpawnZones.childCount; i++)
			{
				var rect = prefabManager.transParent_NoGrassSpawnZones.GetChild(i
					).GetComponent<Gizmos_Rect>().GetRect();

				noGraßSpownRectangles.Add(rect);
			}

			CreateMap();
		}
		
		private void CreateMap()
		{
			// The seed is drawn from Unity's random state as a value from 0 to 1000. The handlers
			// then consume one shared generator in a fixed order, so the seed and that order
			// together fix the whole layout.
			System.Random r = new System.Random(Mathf.RoundToInt(UnityEngine.Random.value * 1000));


			


			for (int i = 0; i < gpuInstancingHandlers_coloredGrass.Length; i++)
			{
				// Each coloured-grass set asks for 200 points, each flower set for 500, and the
				// grass field for 4000, all at a scale of 25.
				gpuInstancingHandlers_coloredGrass[i].SetMats(GenerateMat4s(GetRandomGrassPoints(r,200), r, 25));
				
				
			}
			for (int i = 0; i < gpuInstancingHandlers_flowers.Length; i++)
			{
				gpuInstancingHandlers_flowers[i].SetMats(GenerateMat4s(GetRandomGrassPoints(r,500), r, 25));
				
				
			}


			gpuInstancingHandlers_Grass.SetMats(GenerateMat4s(GetRandomGrassPoints(r,4000), r, 25));


		}

		Matrix4x4[] GenerateMat4s(List<Vector3> points, System.Random rand, float scale)
		{
			var mats = new Matrix4x4[points.Count];
			for (int i = 0; i < mats.Length; i++)
			{
				// Tilts each instance by -90 degrees around x and gives it a random turn around z,
				// so instances do not all face the same way.
				mats[i].SetTRS(points[i], Quaternion.Euler(-90, 0, (float)rand.NextDouble() * 360), Vector3.one * scale);
			}
			return mats;
		}
			
		System.Collections.Generic.List<Vector3> GetRandomGrassPoints(System.Random rand, int count)
		{
			// A random offset per call samples a different part of the noise, so each handler gets
			// its own pattern.
			var offset = new Vector2((float)rand.NextDouble() * 10000, (float)rand.NextDouble() * 10000);
			var points = new System.Collections.Generic.List<Vector3>();

			// Attempts are capped at one million, so sparse noise or large excluded areas can
			// yield fewer points than requested.
			for (int i = 0; i < 1000000; i++)
			{
				var pos = GetRandomGrassPoint(rand,offset);
				if (pos != null)
				{
					points.Add(Get.Vector.v2_to_v3(pos.Value));
					if (points.Count == count)
					{
						break;
					}
				}
			}
			return points;
		}
		bool IstGrassPosErlaubt(Vector2 pos)
		{
			foreach (var rect in noGraßSpownRectangles)
			{
				if (rect.Contains(pos))
				return false;
			}
			return true;
		}
		Vector2? GetRandomGrassPoint(System.Random rand, Vector2 offset)
		{

			var pos = rectangle.GetRandomPoint(rand); 
			var v_range = rectangle.GetInverseDistanceFromCenter(pos);

			var pot = System.Math.Pow(rand.NextDouble(), 0.3f);

			float noise = Get.Random.SimpleNoise(pos + offset, 20, 6, 0.7f, 6);
            
            

            // Points are kept only where the noise is at least 0.5 and outside every excluded
            // rectangle.
            if (noise >= 0.5f && IstGrassPosErlaubt(pos))
			{
                    return pos;
            }
			return null;
		}



		public void UpdateRendering()
		{
			for (int i = 0; i < gpuInstancingHandlers_coloredGrass.Length; i++)
			{
				gpuInstancingHandlers_coloredGrass[i].Render();
			}
			for (int i = 0; i < gpuInstancingHandlers_flowers.Length; i++)
			{
				gpuInstancingHandlers_flowers[i].Render();
			}
			gpuInstancingHandlers_Grass.Render();

		}
	}
}
