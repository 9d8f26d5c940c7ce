/*
 * Animates scene lighting by season index. A TweanerG drives each of the sun colour, the sun
 * rotation and the night-light strength, and its callback writes the value onto the objects in
 * sesongManagerObjs. SetSesong picks targets for indexes 0 to 3 and starts all three tweens; index
 * 3 is night, which switches the night lights on and fades the sun to black before turning it off.
 */
using static Tweany;
using UnityEngine;

namespace Logic
{
    public class SesongMananger
    {
        private const float DURATION = 3;
        private readonly TowerDefence towerDefence;
        /// <summary>
        /// Starts at a value no real index uses, so the first SetSesong call always applies.
        /// </summary>
        private int currentIdx = -999999;


        public SesongMananger(TowerDefence towerDefence)
        {
            this.towerDefence = towerDefence;
            // The original night-light colours are kept so OnNightLightChange can scale from them
            // rather than from already dimmed colours.
            nightLightsColors = new Color[towerDefence.prefabManager.sesongManagerObjs.NightLights.Length];
            for (int i = 0; i < nightLightsColors.Length; i++)
            {
                nightLightsColors[i] = towerDefence.prefabManager.sesongManagerObjs.NightLights[i].color;
            }

            tweanerColor = new TweanerG<Color>(towerDefence.prefabManager.sesongManagerObjs.color_1, OnChangeColor);
            tweanderNightLights = new TweanerG<float>(0, OnNightLightChange);
            tweanerSunRotation = new TweanerG<Quaternion>(towerDefence.prefabManager.sesongManagerObjs.tranAnimationPoint1.rotation, OnSunRotationChanges);
        }

        private void OnChangeColor(Color col)
        {
            towerDefence.prefabManager.sesongManagerObjs.SunLight.color = col;
        }






        /// <summary>
        /// Does nothing when idx equals the current index, so repeated calls do not restart the
        /// tweens.
        /// </summary>
        public void SetSesong(int idx, bool instant)
        {
            if (currentIdx != idx)
            {
                currentIdx = idx;





                // An index of 4 or more is recorded as current but changes no lighting.
                if (idx >= 4)
                {
                    return;
                }

                // The instant path uses a near-zero duration instead of DURATION seconds, and each
                // tweener is updated at the end of the call.
                float duration = instant ? 0.001f : DURATION;
                Color color = Color.red;


                TweanyTyp typ = TweanyTyp.EaseInOutSine;

                // The night lights are switched on before they fade up to 1, and the sun is
                // deactivated only in the colour tween's completion callback, after it has faded
                // to black.
                if (idx == 3)
                {
                    SetAllNightligts(true);
                    color = Color.black;
                    tweanderNightLights.Ease(null, 1, typ, duration);
                    tweanerColor.Ease(null, color, typ, duration, () => { SetSunLight(false); });
                }
                else
                {
                    // The sun is re-enabled first so its colour fade is visible, and the night
                    // lights are deactivated only after their fade to 0 finishes.
                    SetSunLight(true);

                    if (idx == 0)
                    {
                        color = towerDefence.prefabManager.sesongManagerObjs.color_1;
                    }
                    if (idx == 1)
                    {
                        color = towerDefence.prefabManager.sesongManagerObjs.color_2;
                    }
                    if (idx == 2)
                    {
                        color = towerDefence.prefabManager.sesongManagerObjs.color_3;
                    }


                    tweanderNightLights.Ease(null, 0, typ, duration, () =>
                    {
                        SetAllNightligts(false);
                    });
                    tweanerColor.Ease(null, color, typ, duration);

                }


                Quaternion rotation = Quaternion.identity;
                if (idx == 0)
                {
                    rotation = towerDefence.prefabManager.sesongManagerObjs.tranAnimationPoint1.rotation;
                }

                if (idx == 1)
                {
                    rotation = towerDefence.prefabManager.sesongManagerObjs.tranAnimationPoint2.rotation;

                }
                if (idx == 2)
                {
                    rotation = towerDefence.prefabManager.sesongManagerObjs.tranAnimationPoint3.rotation;

                }
                if (idx == 3)
                {
                    rotation = towerDefence.prefabManager.sesongManagerObjs.tranAnimationPoint4.rotation;
                }
                tweanerSunRotation.Ease(null, rotation, typ, duration);


                if (instant)
                {
                    tweanderNightLights.Update();
                    tweanerColor.Update();
                    tweanerSunRotation.Update();
                }
            }
        }

        private void SetSunLight(bool on)
        {
            towerDefence.prefabManager.sesongManagerObjs.SunLight.gameObject.SetActive(on);
        }
        private void SetAllNightligts(bool on)
        {
            foreach (var item in towerDefence.prefabManager.sesongManagerObjs.NightLights)
            {
                item.gameObject.SetActive(on);
            }
        }



        /// <summary>
        /// pro scales each stored colour, so 0 turns a light's colour to black and 1 restores its
        /// original colour.
        /// </summary>
        private void OnNightLightChange(float pro)
        {
            for (int i = 0; i < nightLightsColors.Length; i++)
            {
                towerDefence.prefabManager.sesongManagerObjs.NightLights[i].color = nightLightsColors[i] * pro;
            }
        }

        private void OnSunRotationChanges(Quaternion quaternion)
        {
            towerDefence.prefabManager.sesongManagerObjs.SunLight.gameObject.transform.rotation = quaternion;
        }

        private Color[] nightLightsColors;
        private TweanerG<Quaternion> tweanerSunRotation;
        private TweanerG<Color> tweanerColor;
        private TweanerG<float> tweanderNightLights;
    }
}
