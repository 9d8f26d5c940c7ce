/*
 * Draws health bars for all enemies and buildings in one compute shader pass onto a screen-sized
 * render texture shown by a RawImage. Each Update resizes the texture if the screen changed and
 * clears it once with the CSSetColor kernel. It then fills a shared array with one entry per enemy
 * followed by one per building, uploads it and dispatches CSMain. Dispose must be called to
 * release the compute buffer.
 */
using System.Threading.Tasks;
using UI;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
namespace Logic
{
    public class HelthBarRenderer
    {
        const int MAX_HEALTHBAR_COUNT = 30000;

        /// <summary>
        /// Uploaded as raw bytes with a stride from Marshal.SizeOf, so field order and types have
        /// to match the struct the shader reads.
        /// </summary>
        private struct HealPointData
        {
            public double hp;
            public double maxHp;
            public Vector2 position2;
            public Vector3 position3;
            public int isAlive;
            public int isBuilding;
        }
        RenderTexture texure;
        /// <summary>
        /// Enemies occupy indices from 0 and buildings follow directly after them; entries of dead
        /// objects keep stale values and only isAlive is refreshed.
        /// </summary>
        HealPointData[] data = new HealPointData[MAX_HEALTHBAR_COUNT];
        ComputeShader computeShader;
        RawImage rawImage;
        readonly PrefabManager prefabManager;
        EnemyManager enemyManager;
        readonly PlacableObjectManager placableObjectManager;

        ComputeBuffer bufferData;
        int kernelIndex_CSMain;
        int kernelIndex_CSSetColor;

        /// <summary>
        /// Set after a clear and reset after each draw, so the clear runs once between draws and
        /// not on every frame when nothing is drawn.
        /// </summary>
        bool IsResetet;

        Vector2Int screenSize;

        public HelthBarRenderer(PrefabManager prefabManager, EnemyManager enemyManager, PlacableObjectManager placableObjectManager)
        {
            this.rawImage = prefabManager.RawImage_LiveBar;
            this.computeShader = prefabManager.ComputeShader_LiveBar;
            this.prefabManager = prefabManager;
            this.enemyManager = enemyManager;
            this.placableObjectManager = placableObjectManager;
            kernelIndex_CSMain = computeShader.FindKernel("CSMain");
            kernelIndex_CSSetColor = computeShader.FindKernel("CSSetColor");
            bufferData = new ComputeBuffer(MAX_HEALTHBAR_COUNT, System.Runtime.InteropServices.Marshal.SizeOf(typeof(HealPointData)));
            NewImage();
        }
        private void NewImage()
        {
            // screenSize starts at zero, so the first call creates the texture; later calls
            // rebuild it only after a resolution change and rebind it to both kernels.
            if (screenSize.x != Screen.width || screenSize.y != Screen.height)
            {
                screenSize = new Vector2Int(Screen.width, Screen.height);
                if (texure != null)
                    texure.Release();
                texure = new RenderTexture(screenSize.x, screenSize.y, 24);
                texure.enableRandomWrite = true;
                texure.Create();
                rawImage.gameObject.SetActive(true);
                computeShader.SetTexture(kernelIndex_CSMain, "b_texure", texure);
                computeShader.SetTexture(kernelIndex_CSSetColor, "b_texure", texure);
                computeShader.SetInts("u_screenSize", texure.width, texure.height);
            }
        }
        void Reset()
        {
            if (IsResetet) return;
            // One thread group covers 16 by 16 pixels, so 1920 by 1080 gives 120 by 68 groups.
            computeShader.Dispatch(kernelIndex_CSSetColor, Mathf.CeilToInt(texure.width / 16f), Mathf.CeilToInt(texure.height / 16f), 1);
            rawImage.texture = texure;
            IsResetet = true;
        }

        public void Update()
        {
            Camera cam = prefabManager.Cam;
            NewImage();
            Reset();

            // Without enemies or buildings nothing is drawn and the cleared texture stays as it
            // is.
            if ((enemyManager.enemys?.Length ?? 0) > 0 || placableObjectManager.gridControler.ActivGrid?.buildingsPosition.Count > 0)
            {
                Matrix4x4 matVP = cam.projectionMatrix * cam.worldToCameraMatrix;
                // Each enemy writes only its own index, so the parallel loop has no shared writes.
                if (enemyManager.enemys != null) Parallel.For(0, enemyManager.enemys.Length, (int i) =>
                {
                    ref HealPointData healPointData = ref data[i];
                    healPointData.isAlive = enemyManager.enemys[i].isAlive ? 1 : 0;
                    if (enemyManager.enemys[i].isAlive)
                    {
                        Vector3 pos = new Vector3(enemyManager.enemys[i].position.x, 0.6f, enemyManager.enemys[i].position.y);
                        // MultiplyPoint yields normalized coordinates from -1 to 1; halving and
                        // adding 0.5 maps them to 0 to 1 before they are scaled to pixels, so an x
                        // of 0.2 on a screen 1920 wide lands at pixel 1152.
                        Vector2 pos2 = matVP.MultiplyPoint(pos);
                        pos2 *= 0.5f;
                        pos2.x += 0.5f;
                        pos2.y += 0.5f;
                        pos2.x *= screenSize.x;
                        pos2.y *= screenSize.y;
                        data[i].position2 = pos2;
                        data[i].position3 = pos;
                        data[i].maxHp = enemyManager.enemys[i].MaxHP;
                        data[i].hp = enemyManager.enemys[i].HP;
                        data[i].isBuilding = 0;
                    }
                });
                int count = enemyManager.enemys?.Length ?? 0;

                foreach (PlacabledObject placedObj in placableObjectManager.gridControler.ActivGrid.placedObjects)
                {

                    // Only buildings get a bar; other placed objects take no slot.
                    if (placedObj is Building building)
                    {
                        data[count].isAlive = building.IsAlive ? 1 : 0;
                        if (data[count].isAlive == 1)
                        {
                            Vector3 pos = new Vector3(building.transform.position.x, 0.6f, building.transform.position.z);
                            Vector2 pos2 = cam.WorldToScreenPoint(pos);
                            data[count].position2 = pos2;
                            data[count].position3 = pos;
                            data[count].maxHp = building.MaxHP;
                            data[count].hp = building.HP;
                            data[count].isBuilding = 1;
                        }
                        count++;
                    }
                }
                computeShader.SetInt("u_count", count);
                computeShader.SetFloats("u_camPos",new float[] { cam.transform.position.x, cam.transform.position.y, cam.transform.position.z });
                computeShader.SetFloats("u_camDir", new float[] { cam.transform.forward.x, cam.transform.forward.y, cam.transform.forward.z });

                bufferData.SetData(data, 0, 0, count);
                computeShader.SetBuffer(kernelIndex_CSMain, "b_data", bufferData);

                // The group count is the entry count divided by 256, rounded up: 300 entries give
                // 2 groups.
                computeShader.Dispatch(kernelIndex_CSMain, Mathf.CeilToInt((float)count / 256), 1, 1);
                IsResetet = false;
                rawImage.texture = texure;
            }
        }

        public void Dispose()
        {
            bufferData.Release();
        }
    }
}
