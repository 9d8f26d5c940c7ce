/*
 * Animates collected resources as screen icons and credits them to the inventory when an icon
 * reaches the collection point. Each spawn creates an Item that owns a RawImage under the
 * collector parent and carries its reward as an action. The manager keeps every Item in a list and
 * advances them all from its Update. An Item first drifts in world space, projected onto the
 * screen, then flies in screen space toward the collection point; on arrival it destroys its image
 * and runs the reward. CallAllActions can pay out every pending reward early, and each reward runs
 * at most once.
 */
using System; using Mono;
using System.Collections.Generic;
using Unity.Mathematics;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;
using static Get.Time;

namespace Logic
{
    public class ItemColectManager2
    {
        private TowerDefence towerDefence;

        /// <summary>
        /// Spawns one icon whose arrival adds the full amount of scrap metal and plays the
        /// scrap-metal collect sound.
        /// </summary>
        public void SpawnScrapMetal(Vector3 position, double ammount)
        {
            SpawnItem(towerDefence.mainUi.prefabManager.texture_icon_mana, position, () =>
            {
                towerDefence.inventar.AddResourceAmount(ammount, Inventar.ResourceTyp.ScrapMetal);
                towerDefence.soundManager.PlaySound(SoundManager.SoundType.CollectScrapMetall);
            });
        }

        /// <summary>
        /// Splits the amount evenly over iconCount icons that all start at the same world position;
        /// each Item picks its own random drift target, so the icons spread out. Example: 100 gold
        /// with iconCount 4 spawns four icons worth 25 each. With iconCount 0 the loop spawns
        /// nothing.
        /// </summary>
        public void SpawnGold_multipleIcons(Vector3 position, double ammount, int iconCount = 1)
        {
            // A local helper, so each icon's callback captures its own share rather than the
            // total.
            void SpawnGold(Vector3 iconPosition, double iconAmount)
            {
                SpawnItem(towerDefence.mainUi.prefabManager.texture_icon_gold, iconPosition, () =>
                {
                    towerDefence.inventar.AddResourceAmount(iconAmount, Inventar.ResourceTyp.Gold);
                    towerDefence.soundManager.PlaySound(SoundManager.SoundType.ColectGold);
                });
            }

            var amountPerIcon = ammount / iconCount;
            for (int j = 0; j < iconCount; j++)
            {
                SpawnGold(position, amountPerIcon);
            }
        }



        /// <summary>
        /// Items still animating. Entries are removed only by Update, once their screen-space
        /// flight has ended.
        /// </summary>
        List<Item> currentItems = new List<Item>();
        public ItemColectManager2(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
        }

        /// <summary>
        /// Runs every pending reward now, without waiting for the animations. The Items stay in the
        /// list and keep flying, but TryInvokeMainAction clears each action after running it, so a
        /// later arrival pays nothing a second time.
        /// </summary>
        public void CallAllActions()     
        {
            foreach (var item in currentItems)
            {
                item.TryInvokeMainAction();
            }
        }

        /// <summary>
        /// The target is read from the collect-point transform at spawn time, so each Item flies to
        /// where that point was when the Item was created.
        /// </summary>
        private void SpawnItem(Texture texture, Vector3 wordPos, Action mianAction)
        {
            var item = new Item(texture, wordPos, towerDefence.mainUi.prefabManager.RectTrans_itemColectPoint.position, mianAction, towerDefence);
            currentItems.Add(item);
        }

        /// <summary>
        /// Iterates backwards so that RemoveAt does not shift the indices of entries not yet
        /// visited this frame. Item.Update returns true only when the screen-space flight has
        /// finished.
        /// </summary>
        public void Update()
        {
            for (int i = currentItems.Count - 1; i >= 0; i--)
            {
                if (currentItems[i].Update(Time.deltaTime))
                {
                    currentItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// One flying icon, in either its world-space phase (Item3D) or its screen-space phase
        /// (Item2D); isIn2DPhase selects which one Update forwards to.
        /// </summary>
        private class Item
        {
            private Vector3 targetScreenPos;
            private Action mainAction;
            private TowerDefence towerDefence;
            private bool isIn2DPhase;

            private Item3D item3D;
            private Item2D item2D;

            private RectTransform rectTransform;

            /// <summary>
            /// Builds the icon's UI object and starts the world-space phase. The call to Update(0)
            /// sets the icon's size and screen position before the first frame is drawn.
            /// </summary>
            public Item(Texture texture, Vector3 wordPos, Vector3 targetScreenPos, Action mainAction, TowerDefence towerDefence)
            {
                var obj = new GameObject("ItemRawImg");
                obj.transform.SetParent(towerDefence.mainUi.prefabManager.TransParent_ItemColector);
                obj.transform.localScale = Vector3.one;
                rectTransform = obj.AddComponent<RectTransform>();
                var rawImage=obj.AddComponent<RawImage>();
                rawImage.texture = texture;

                var cam = towerDefence.cam;

                item3D = new Item3D(wordPos, rectTransform, On_From3DTo2D,cam);
                this.targetScreenPos = targetScreenPos;
                this.mainAction = mainAction;
                this.towerDefence = towerDefence;
                Update(0);
            }

            /// <summary>
            /// During the world-space phase this returns false, even on the frame that phase ends.
            /// The switch to Item2D happens inside that frame's callback, so the screen flight
            /// starts updating on the next call.
            /// </summary>
            public bool Update(float dt)
            {
                if (isIn2DPhase)
                {
                    return item2D.Update(dt);
                }
                else
                {
                    item3D.Update(dt);
                    return false;
                }
            }

            /// <summary>
            /// Callback from Item3D when its drift ends. currentPos is the icon's last screen
            /// position, so the screen flight starts exactly where the drift stopped.
            /// </summary>
            private void On_From3DTo2D(Vector3 currentPos)
            {
                isIn2DPhase = true;
                item2D = new Item2D(currentPos, targetScreenPos, rectTransform, On_ItemTouchesTarget, towerDefence.cam);
            }

            /// <summary>
            /// Destroys the icon before paying out. The Item itself leaves the list when
            /// Item2D.Update then returns true.
            /// </summary>
            private void On_ItemTouchesTarget()
            {
                UnityEngine.Object.Destroy(rectTransform.gameObject);

                TryInvokeMainAction();
            }

            /// <summary>
            /// Clearing the action after invoking it makes repeated calls harmless, whether they
            /// come from CallAllActions or from arrival.
            /// </summary>
            public void TryInvokeMainAction()
            {
                mainAction?.Invoke();
                mainAction = null;
            }

            /// <summary>
            /// World-space drift: moves from the spawn point toward a random nearby point on the
            /// x/z plane over a random duration, resizing the icon by its distance to the camera.
            /// </summary>
            private class Item3D
            {
                private readonly float SPRITE_SIZE=0.3f;
                private readonly Vector2 RANDOM_DURATIONR_RANGE = new Vector2(0.4f, 1f);
                /// <summary>
                /// Half-width of the random offset. The target's x and z each land within ±1.5
                /// world units of the start; y is unchanged.
                /// </summary>
                private readonly float TARGET_RANGE=1.5f;

                private readonly RectTransform rectTransform;
                private readonly Action<Vector3> actionOnEndThisAnimtion;
                private readonly Camera cam;

                private readonly Vector3 startPos;
                private readonly Vector3 targetPos;
                private float currentPro;
                private readonly float inverseDuration;

                private bool alive = true;//bisher nur für fehler abfangen gedacht

                public Item3D(Vector3 startPos, RectTransform rectTransform, Action<Vector3> actionOnEndThisAnimtion, Camera cam)
                {
                    this.startPos = startPos;
                    this.rectTransform = rectTransform;
                    this.actionOnEndThisAnimtion = actionOnEndThisAnimtion;
                    this.cam = cam;
                    targetPos = startPos;
                    targetPos.x += UnityEngine.Random.Range(-TARGET_RANGE, TARGET_RANGE);
                    targetPos.z += UnityEngine.Random.Range(-TARGET_RANGE, TARGET_RANGE);

                    // The duration is drawn from 0.4 to 1 second. Progress advances by dt divided
                    // by it, so progress reaches 1 after that many seconds.
                    var duration = UnityEngine.Random.Range(RANDOM_DURATIONR_RANGE.x, RANDOM_DURATIONR_RANGE.y);
                    inverseDuration = 1 / duration;
                }

                public void Update(float dt)
                {
                    // Once the end callback has run, the owning Item stops calling this method,
                    // because it switches to the screen phase.
                    if (!alive)
                    {
                        throw new Exception("dieses obj darf nicht mehr aufgeruffen werden, da seine animation bereits zuende ist");
                    }
                    currentPro += dt * inverseDuration;
                    var end = false;
                    // Clamping progress to 1 makes the last frame land exactly on the target.
                    if (currentPro >= 1)
                    {
                        end = true;
                        currentPro = 1;
                    }

                    // Ease-out quad: fast at first, slowing to a stop. Example: x = 0.5 gives 1 −
                    // 0.25 = 0.75 of the way.
                    static float EaseOutQuad(float x)
                    {
                        var i = 1 - x;
                        return 1 - i * i;
                    }
                    var f = EaseOutQuad(currentPro);
                    var currentPos = Vector3.LerpUnclamped(startPos, targetPos, f);
                    var dist= Vector3.Distance(currentPos, cam.transform.position);

                    // The icon shrinks with camera distance and is scaled to screen height.
                    // Example: at 3 units from the camera, 0.3 / 3 = 0.1, which is 108 pixels
                    // square on a 1080-pixel-high screen.
                    var size = (SPRITE_SIZE / dist);
                    rectTransform.sizeDelta = Vector2.one * size * UnityEngine.Screen.height;
                    var screenPos = cam.WorldToScreenPoint(currentPos);
                    rectTransform.position = screenPos;

                    if (end)
                    {                        
                        // The screen position is passed on before alive is cleared; the callback
                        // creates the Item2D that takes over the icon.
                        actionOnEndThisAnimtion(screenPos);
                        alive = false;
                    }
                }
            }

            /// <summary>
            /// Screen-space flight from the drift's end position to the collection point,
            /// accelerating like a body under constant acceleration.
            /// </summary>
            private class Item2D
            {
                private readonly Vector3 startPos;
                private readonly Vector3 targetPos;
                private readonly RectTransform rectTransform;
                private readonly Action actionOnEndThisAnimtion;

                private float currentPro;
                private readonly float inverseDuration;
                private readonly float ACCELERATION = 2;
                private bool alive = true;//bisher nur für fehler abfangen gedacht

                private static float EaseInQuad(float x)
                {
                    return x * x;
                }

                //d = t ² * (1/2 * a)
                public Item2D(Vector3 startPos, Vector3 targetPos, RectTransform rectTransform, Action actionOnEndThisAnimtion, Camera cam)
                {
                    this.startPos = startPos;
                    this.targetPos = targetPos;
                    this.rectTransform = rectTransform;
                    this.actionOnEndThisAnimtion = actionOnEndThisAnimtion;

                    // Distance is measured in screen heights, so the flight time does not depend
                    // on resolution. The duration follows d = ½·a·t², so t = √(2d/a) with a = 2.
                    // Example: 540 pixels on a 1080-pixel screen gives d = 0.5 and t = √0.5 ≈ 0.71
                    // seconds.
                    var dist = Vector3.Distance(startPos, targetPos);
                    dist /= Screen.height;


                    var duration = Mathf.Sqrt((2 * dist) / ACCELERATION);
                    inverseDuration = 1 / duration;
                }

                public bool Update(float dt)
                {
                    if (!alive)
                    {
                        throw new Exception("dieses obj darf nicht mehr aufgeruffen werden, da seine animation bereits zuende ist");
                    }
                    currentPro += dt * inverseDuration;
                    var end = false;
                    if (currentPro >= 1)
                    {
                        end = true;
                        currentPro = 1;
                    }

                    // Ease-in quad matches constant-acceleration motion, because the covered
                    // fraction grows with the square of elapsed time. Example: half the time
                    // covers a quarter of the distance.
                    var f = EaseInQuad(currentPro);
                    var currentPos = Vector3.LerpUnclamped(startPos, targetPos, f);
                    rectTransform.position = currentPos;

                    if (end)
                    {
                        actionOnEndThisAnimtion();
                        alive = false;
                    }
                    // True only on the final frame, which tells the manager to remove this Item.
                    return end;
                }
            }
        }
    }
}
