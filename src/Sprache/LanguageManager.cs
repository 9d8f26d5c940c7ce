/*
 * Builds display strings for game values in eight languages. A static CurrentLanguage starts as
 * Englisch and is changed only through SetLanguage. Every method of the nested To class reads it
 * at call time and switches on it. Each method either returns a plain string or passes (text,
 * color) pairs to Get.UI.GenerateColoredText, usually after formatting its number once through a
 * Get.ToString helper. Text already built keeps its old language until the caller asks for it
 * again. Most methods throw when the language falls outside the enum, or when the tower, level or
 * quest is not listed.
 */
using System;
using UnityEngine;
using Logic;
using static Sprache.LanguageManager;
using static GameManager;
using System.Runtime.InteropServices.ComTypes;
using UnityEngine.UI;
using Unity.Mathematics;
using UnityEngine.Rendering;

namespace Sprache
{
    /// <summary>
    /// Holds the selected language and the shared text colors. Its static field initializers,
    /// including the color parsing, run no later than the first access to one of its static
    /// members, for example the first To call that reads CurrentLanguage. If ColorFromHex threw
    /// there, the error would surface as a TypeInitializationException, and the class would stay
    /// unusable for the rest of the run.
    /// </summary>
    public static class LanguageManager
    {
        /// <summary>
        /// Members take the values 0 to 7 in declaration order, so inserting or reordering members
        /// changes the number each name maps to. Every language switch in To lists all eight
        /// members. A new member without matching cases reaches the default branch, which throws in
        /// almost every method; TranslateQuest instead returns an empty string.
        /// </summary>
        public enum Language
        {
            /// <summary>
            /// Deutsch has the value 0, so default(Language) and any zeroed field of this type mean
            /// Deutsch, not the Englisch that CurrentLanguage starts with.
            /// </summary>
            Deutsch,
            Englisch,
            Russisch,
            ChinesischTrad,
            Japanisch,
            Italienisch,
            Französisch,
            Spanisch,
        }
        /// <summary>
        /// Computed on every read by calling Enum.GetValues, which builds a new array each time.
        /// With the members above it yields 8. It follows the enum on its own, so adding a language
        /// changes it with no edit here.
        /// </summary>
        public static int LangageCount { get => Enum.GetValues(typeof(Language)).Length; }
        /// <summary>
        /// The setter is private, so outside code can change the language only through SetLanguage.
        /// Until that is called, every To method produces English text.
        /// </summary>
        public static Language CurrentLanguage { get; private set; } = Language.Englisch;

        /// <summary>
        /// Stores the value without checking its range. A cast such as (Language)9 is accepted here
        /// and only fails later, when a To method reaches its default branch and throws "Sprache
        /// nicht gefunden". Setting the same language again still logs and assigns.
        /// </summary>
        public static void SetLanguage(Language lang)
        {
            Debug.Log(string.Format("Set language: {0}", lang));
            // Nothing is refreshed here. Strings produced before this assignment stay in the old
            // language, so any visible text must be requested again from To after switching.
            CurrentLanguage = lang;
        }

        /// <summary>
        /// Each color is parsed once from its hex string by Get.StringTo.ColorFromHex during static
        /// initialization, not on every call. Across To, Col_txt_main carries labels and units and
        /// Col_txt_highlight carries the formatted values. The buy and unlock button methods swap
        /// those two roles.
        /// </summary>
        private static Color Col_txt_main = Get.StringTo.ColorFromHex("#E1E7ED");
        /// <summary>
        /// Every stat method passes this same field for its value segment, so changing it recolors
        /// all highlighted numbers at once.
        /// </summary>
        private static Color Col_txt_highlight = Get.StringTo.ColorFromHex("#B3FFFA");
        private static Color Col_txt_secondary = Get.StringTo.ColorFromHex("#878787");
        private static Color Col_txt_Energy = Get.StringTo.ColorFromHex("#00BBFF");
        private static Color Col_txt_Warning = Get.StringTo.ColorFromHex("#FF9655");

        /// <summary>
        /// Every method follows the same shape. It formats its numeric argument once before the
        /// language switch, so that work is done a single time whatever language is active. It then
        /// returns the text for the matching case. The argument is formatted even when the switch
        /// then throws for an unknown language.
        /// </summary>
        public static class To
        {
            // Wave Manager
            public static string Wave(int wave)
            {
                // Returns plain text with no color segments. For example, wave 5 with Englisch
                // active gives "Wave 5". string.Format renders the number with the current
                // culture, so a negative wave keeps its minus sign.
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return string.Format("Welle {0}", wave);
                    case Language.Englisch: return string.Format("Wave {0}", wave);
                    case Language.Russisch: return string.Format("Волна {0}", wave);
                    case Language.ChinesischTrad: return string.Format("波次 {0}", wave);
                    case Language.Japanisch: return string.Format("ウェーブ {0}", wave);
                    case Language.Italienisch: return string.Format("Onda {0}", wave);
                    case Language.Französisch: return string.Format("Vague {0}", wave);
                    case Language.Spanisch: return string.Format("Ola {0}", wave);
                    // Reached only for a value outside the eight members, such as an out-of-range
                    // int cast to Language. The message is German in every case, and the type is
                    // the base Exception, so a caller can only catch it as a general exception.
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            // Upgrades
            public static string SlowDuration(float seconds)
            {
                // Rounds through the shared helper with 2 as its second argument before the
                // switch. The result is the middle of three segments: label in main color, value
                // in highlight, unit in main.
                string txt = Get.ToString.Round(seconds, 2);
                switch (CurrentLanguage)
                {
                    // The unit segment is chosen per language: "s" for the Latin-script languages,
                    // "с" for Russisch and "秒" for the two CJK cases. Each unit carries a leading
                    // space that separates it from the number.
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Verlangsamungsdauer: ", Col_txt_main), (txt, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Slow Duration: ", Col_txt_main), (txt, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Длительность замедления: ", Col_txt_main), (txt, Col_txt_highlight), (" с", Col_txt_main));
                    // This case uses a full-width colon with no trailing space, so label and value
                    // touch directly, unlike the other cases here.
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("減速時間：", Col_txt_main), (txt, Col_txt_highlight), (" 秒", Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("スロー時間: ", Col_txt_main), (txt, Col_txt_highlight), (" 秒", Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Durata rallentamento: ", Col_txt_main), (txt, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Durée du ralentissement : ", Col_txt_main), (txt, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Duración de ralentización: ", Col_txt_main), (txt, Col_txt_highlight), (" s", Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Hp(double maxHp)
            {
                // The double goes through FormatedNumber, not the rounding helper, so its display
                // follows whatever that helper does with large values. Only two segments are
                // built, with no unit.
                var txt = Get.ToString.FormatedNumber(maxHp);
                switch (CurrentLanguage)
                {
                    // Five cases (Deutsch, Englisch, Japanisch, Italienisch, Spanisch) share the
                    // identical "HP: " label. They stay separate cases so each language can be
                    // changed on its own.
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("HP: ", Col_txt_main), (txt, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("HP: ", Col_txt_main), (txt, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Здоровье: ", Col_txt_main), (txt, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("生命值: ", Col_txt_main), (txt, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("HP: ", Col_txt_main), (txt, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("HP: ", Col_txt_main), (txt, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("PV: ", Col_txt_main), (txt, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("HP: ", Col_txt_main), (txt, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string RotationSpeed(float rotationSpeed)
            {
                // Uses 1 as the helper's second argument, fewer than the 2 used for slow duration
                // and range. The unit segment spells degrees per second in each language.
                string txt = Get.ToString.Round(rotationSpeed, 1);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Rotationsgeschwindigkeit: ", Col_txt_main), (txt, Col_txt_highlight), ("° / s", Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Rotation Speed: ", Col_txt_main), (txt, Col_txt_highlight), ("° / s", Col_txt_main));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Скорость вращения: ", Col_txt_main), (txt, Col_txt_highlight), ("° / с", Col_txt_main));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("旋轉速度: ", Col_txt_main), (txt, Col_txt_highlight), ("° / 秒", Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("回転速度: ", Col_txt_main), (txt, Col_txt_highlight), ("° / 秒", Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Velocità di rotazione: ", Col_txt_main), (txt, Col_txt_highlight), ("° / s", Col_txt_main));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Vitesse de rotation: ", Col_txt_main), (txt, Col_txt_highlight), ("° / s", Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Velocidad de rotación: ", Col_txt_main), (txt, Col_txt_highlight), ("° / s", Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Damage(double damage, bool makesDamageOverTime)
            {
                // Formats the damage once with FormatedNumber. The suffix segment depends on
                // makesDamageOverTime and is chosen inside each case, because its spacing and
                // script differ between languages.
                var dmg = Get.ToString.FormatedNumber(damage);
                switch (CurrentLanguage)
                {
                    // When makesDamageOverTime is false, the third segment still goes to
                    // GenerateColoredText, with empty text. The call therefore always receives
                    // three pairs.
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Schaden: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? "/s" : "", Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Damage: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? "/s" : "", Col_txt_main));
                    // The Russian suffix starts with a space and uses Cyrillic "с", while Deutsch,
                    // Englisch and Italienisch attach "/s" without a space.
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Урон: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? " /с" : "", Col_txt_main));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("傷害: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? " / 秒" : "", Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("ダメージ: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? " / 秒" : "", Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Danno: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? "/s" : "", Col_txt_main));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Dégâts: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? " /s" : "", Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Daño: ", Col_txt_main), (dmg, Col_txt_highlight), (makesDamageOverTime ? " /s" : "", Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Range(float range)
            {
                // Rounded with 2 as the helper's second argument and shown with no unit segment.
                // The result is two segments in every language.
                string r = Get.ToString.Round(range, 2);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Reichweite: ", Col_txt_main), (r, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Range: ", Col_txt_main), (r, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Дальность: ", Col_txt_main), (r, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("範圍: ", Col_txt_main), (r, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("射程: ", Col_txt_main), (r, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Raggio: ", Col_txt_main), (r, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Portée: ", Col_txt_main), (r, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Alcance: ", Col_txt_main), (r, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string ReloadTime(float reloadTime)
            {
                // Uses 3 as the helper's second argument, the finest of the rounding calls here.
                var time = Get.ToString.Round(reloadTime, 3);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Nachladezeit: ", Col_txt_main), (time, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Reload Time: ", Col_txt_main), (time, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Время перезарядки: ", Col_txt_main), (time, Col_txt_highlight), (" с", Col_txt_main));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("重裝時間: ", Col_txt_main), (time, Col_txt_highlight), (" 秒", Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("リロード時間: ", Col_txt_main), (time, Col_txt_highlight), (" 秒", Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Tempo di ricarica: ", Col_txt_main), (time, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Temps de recharge: ", Col_txt_main), (time, Col_txt_highlight), (" s", Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Tiempo de recarga: ", Col_txt_main), (time, Col_txt_highlight), (" s", Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Level(int level)
            {
                // int.ToString uses the current culture, so a negative level shows that culture's
                // minus sign.
                string txt = level.ToString();
                switch (CurrentLanguage)
                {
                    // Passes a single pair in main color, so the level number gets no highlight
                    // color, unlike the stat methods.
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Level " + txt, Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Level " + txt, Col_txt_main));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Уровень " + txt, Col_txt_main));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("等級 " + txt, Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("レベル " + txt, Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Livello " + txt, Col_txt_main));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Niveau " + txt, Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Nivel " + txt, Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            /// <summary>
            /// Returns a bare suffix without calling GenerateColoredText. The leading space lets a
            /// caller append it straight after a formatted number. true selects the per-second
            /// form, false the per-shot form.
            /// </summary>
            public static string SlashShotOrSlashSek(bool consumeEnergyOverTime)
            {
                string txt;
                if (consumeEnergyOverTime)
                {
                    // Both branches switch on the language separately, so an unknown language
                    // throws whichever way the flag is set.
                    switch (CurrentLanguage)
                    {
                        // Deutsch spells out "Sekunde" here, while most other per-second cases use
                        // an abbreviation.
                        case Language.Deutsch: txt = " /Sekunde"; break;
                        case Language.Englisch: txt = " /s"; break;
                        case Language.Russisch: txt = " /сек"; break;
                        case Language.ChinesischTrad: txt = " / 秒"; break;
                        case Language.Japanisch: txt = " / 秒"; break;
                        case Language.Italienisch: txt = " /s"; break;
                        case Language.Französisch: txt = " /s"; break;
                        case Language.Spanisch: txt = " /s"; break;
                        default: throw new Exception("Sprache nicht gefunden");
                    }
                }
                else
                {
                    switch (CurrentLanguage)
                    {
                        case Language.Deutsch: txt = " /Schuss"; break;
                        case Language.Englisch: txt = " /Shot"; break;
                        case Language.Russisch: txt = " /выстрел"; break;
                        case Language.ChinesischTrad: txt = " / 射擊"; break;
                        case Language.Japanisch: txt = " / ショット"; break;
                        case Language.Italienisch: txt = " /Colpo"; break;
                        case Language.Französisch: txt = " /Tir"; break;
                        case Language.Spanisch: txt = " /Disparo"; break;
                        default: throw new Exception("Sprache nicht gefunden");
                    }
                }
                return txt;
            }
            public static string BatteryVolume(double batteryVolume)
            {
                // FormatedNumber handles the double before the switch. The label and value are
                // returned as two segments with no unit.
                string batVol = Get.ToString.FormatedNumber(batteryVolume);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Batterie Volumen: ", Col_txt_main), (batVol, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Battery Volume: ", Col_txt_main), (batVol, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Объем батареи: ", Col_txt_main), (batVol, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("電池容量: ", Col_txt_main), (batVol, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("バッテリー容量: ", Col_txt_main), (batVol, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Capacità della batteria: ", Col_txt_main), (batVol, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Volume de la batterie : ", Col_txt_main), (batVol, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Volumen de la batería: ", Col_txt_main), (batVol, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            /// <summary>
            /// Only the true branch reads the language. For false the method returns an empty
            /// string without any switch, so a caller can assign the result directly to hide the
            /// label.
            /// </summary>
            public static string Activated(bool activated)
            {
                string txt;
                if (activated)
                {
                    switch (CurrentLanguage)
                    {
                        case Language.Deutsch: txt = "Aktiviert!"; break;
                        case Language.Englisch: txt = "Activated!"; break;
                        case Language.Russisch: txt = "Активировано!"; break;
                        case Language.ChinesischTrad: txt = "啟用!"; break;
                        case Language.Japanisch: txt = "有効化！"; break;
                        case Language.Italienisch: txt = "Attivato!"; break;
                        case Language.Französisch: txt = "Activé!"; break;
                        case Language.Spanisch: txt = "¡Activado!"; break;
                        default: throw new Exception("Sprache nicht gefunden");
                    }
                }
                else
                {
                    // Because this branch skips the language switch, an out-of-range language does
                    // not throw when activated is false.
                    txt = "";
                }
                return txt;

            }
            public static string TotalKills(long killCounter)
            {
                // Uses LongWithDots rather than FormatedNumber because the counter is a long. The
                // resulting digit grouping comes from that helper.
                var kills = Get.ToString.LongWithDots(killCounter);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Gesamt Kills: ", Col_txt_main), (kills, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Total Kills: ", Col_txt_main), (kills, Col_txt_highlight));
                    // The Russian label is much longer than the others, which matters wherever the
                    // result is placed in a fixed-width field.
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Общее количество убийств: ", Col_txt_main), (kills, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("總殺敵數: ", Col_txt_main), (kills, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("総キル数: ", Col_txt_main), (kills, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Totale Uccisioni: ", Col_txt_main), (kills, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Total des Kills: ", Col_txt_main), (kills, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Total de Muertes: ", Col_txt_main), (kills, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            /// <summary>
            /// true returns the short action label. false returns a full sentence telling the
            /// player to wait for the wave to end, so the same text field shows either a command or
            /// an explanation.
            /// </summary>
            public static string DestroyButton(bool isWaveInactive)
            {
                string txt;
                // The flag alone decides the branch. Nothing else about wave state is read here.
                if (isWaveInactive)
                {
                    switch (CurrentLanguage)
                    {
                        case Language.Deutsch: txt = "Zerstören"; break;
                        case Language.Englisch: txt = "Destroy"; break;
                        case Language.Russisch: txt = "Уничтожить"; break;
                        case Language.ChinesischTrad: txt = "摧毀"; break;
                        case Language.Japanisch: txt = "破壊する"; break;
                        case Language.Italienisch: txt = "Distruggere"; break;
                        case Language.Französisch: txt = "Détruire"; break;
                        case Language.Spanisch: txt = "Destruir"; break;
                        default: throw new Exception("Sprache nicht gefunden");
                    }
                }
                else
                {
                    switch (CurrentLanguage)
                    {
                        case Language.Deutsch: txt = "Warte, bis die Welle endet."; break;
                        case Language.Englisch: txt = "Wait for the wave to end."; break;
                        case Language.Russisch: txt = "Подождите, пока волна не закончится."; break;
                        case Language.ChinesischTrad: txt = "等待波浪結束。"; break;
                        case Language.Japanisch: txt = "波が終わるのを待ってください。"; break;
                        case Language.Italienisch: txt = "Aspetta che la ondata finisca."; break;
                        case Language.Französisch: txt = "Attendez que la vague se termine."; break;
                        case Language.Spanisch: txt = "Espera a que termine la ola."; break;
                        default: throw new Exception("Sprache nicht gefunden");
                    }
                }

                return txt;
            }
            public static string Size(int width, int height)
            {
                // Both numbers use int.ToString with the current culture. No color segments are
                // built, unlike BuildingStatsInfo, which produces the same "WxH" shape with
                // colors.
                string w = width.ToString();
                string h = height.ToString();
                string txt;
                switch (CurrentLanguage)
                {
                    // Joins label, width, a literal "x" and height. For example, Size(3, 2) with
                    // Englisch active gives "Size: 3x2".
                    case Language.Deutsch: txt = "Größe: " + w + "x" + h; break;
                    case Language.Englisch: txt = "Size: " + w + "x" + h; break;
                    case Language.Russisch: txt = "Размер: " + w + "x" + h; break;
                    case Language.ChinesischTrad: txt = "尺寸: " + w + "x" + h; break;
                    case Language.Japanisch: txt = "サイズ: " + w + "x" + h; break;
                    case Language.Italienisch: txt = "Dimensione: " + w + "x" + h; break;
                    case Language.Französisch: txt = "Taille: " + w + "x" + h; break;
                    case Language.Spanisch: txt = "Tamaño: " + w + "x" + h; break;
                    default: throw new Exception("Sprache nicht gefunden");
                }

                return txt;
            }
            public static string TowerName(string towerName)
            {
                string txt;
                // ToUpper makes the match ignore case, so "Sniper", "sniper" and "SNIPER" all hit
                // the same case. Spacing still matters: "SMALL BANK" needs its single space, while
                // "CRACKLEBOMBER" has none, so "Crackle Bomber" throws. A null name throws
                // NullReferenceException at this call.
                switch (towerName.ToUpper())
                {
                    // The tower is matched before the language. An unknown name therefore throws
                    // "Tower Name nicht gefunden" even when the language is valid, and the
                    // language check only happens for known names.
                    case "NEXUS":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Nexus"; break;
                            case Language.Englisch: txt = "Nexus"; break;
                            case Language.Russisch: txt = "Нексус"; break;
                            case Language.ChinesischTrad: txt = "核心"; break;
                            case Language.Japanisch: txt = "ネクサス"; break;
                            case Language.Italienisch: txt = "Nexus"; break;
                            case Language.Französisch: txt = "Nexus"; break;
                            case Language.Spanisch: txt = "Nexus"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        // Leaves the outer switch after the inner one has assigned txt. Every
                        // inner path either assigns or throws, so txt is definitely assigned by
                        // the time it is returned.
                        break;
                    case "SMALL BANK":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Kleine Bank"; break;
                            case Language.Englisch: txt = "Small Bank"; break;
                            case Language.Russisch: txt = "Маленький банк"; break;
                            case Language.ChinesischTrad: txt = "小型銀行"; break;
                            case Language.Japanisch: txt = "小さな銀行"; break;
                            case Language.Italienisch: txt = "Banca Piccola"; break;
                            case Language.Französisch: txt = "Petite Banque"; break;
                            case Language.Spanisch: txt = "Banco Pequeño"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    // The key has no space, while the English display text does ("Crackle
                    // Bomber"). Callers must pass the key form.
                    case "CRACKLEBOMBER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Knisterbomber"; break;
                            case Language.Englisch: txt = "Crackle Bomber"; break;
                            case Language.Russisch: txt = "Книстирующий Бомбардировщик"; break;
                            case Language.ChinesischTrad: txt = "裂爆轟炸機"; break;
                            case Language.Japanisch: txt = "クラックルボンバー"; break;
                            case Language.Italienisch: txt = "Bombardiere Scoppiettante"; break;
                            case Language.Französisch: txt = "Bombardier Crépitant"; break;
                            case Language.Spanisch: txt = "Bombardero Crac"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "FLAMETHROWER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Flammenwerfer"; break;
                            case Language.Englisch: txt = "Flamethrower"; break;
                            case Language.Russisch: txt = "Огнемет"; break;
                            case Language.ChinesischTrad: txt = "火焰噴射器"; break;
                            case Language.Japanisch: txt = "火炎放射器"; break;
                            case Language.Italienisch: txt = "Lanciafiamme"; break;
                            case Language.Französisch: txt = "Lance-flammes"; break;
                            case Language.Spanisch: txt = "Lanzallamas"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "GLUEGUN":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Klebepistole"; break;
                            case Language.Englisch: txt = "Glue Gun"; break;
                            case Language.Russisch: txt = "Клеевая пушка"; break;
                            case Language.ChinesischTrad: txt = "黏膠槍"; break;
                            case Language.Japanisch: txt = "接著劑槍"; break;
                            case Language.Italienisch: txt = "Pistola Collante"; break;
                            case Language.Französisch: txt = "Pistolet à colle"; break;
                            case Language.Spanisch: txt = "Pistola de Pegamento"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SHOCKWAVE":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Schockwelle"; break;
                            case Language.Englisch: txt = "Shockwave"; break;
                            case Language.Russisch: txt = "Шоковая волна"; break;
                            case Language.ChinesischTrad: txt = "震波"; break;
                            case Language.Japanisch: txt = "ショックウェーブ"; break;
                            case Language.Italienisch: txt = "Onda d'urto"; break;
                            case Language.Französisch: txt = "Onde de choc"; break;
                            case Language.Spanisch: txt = "Ola de choque"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SHOTGUN":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Schrotflinte"; break;
                            case Language.Englisch: txt = "Shotgun"; break;
                            case Language.Russisch: txt = "Дробовик"; break;
                            case Language.ChinesischTrad: txt = "獵槍"; break;
                            case Language.Japanisch: txt = "ショットガン"; break;
                            case Language.Italienisch: txt = "Fucile a pompa"; break;
                            case Language.Französisch: txt = "Fusil à pompe"; break;
                            case Language.Spanisch: txt = "Escopeta"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SMELTER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Schmelzofen"; break;
                            case Language.Englisch: txt = "Smelter"; break;
                            case Language.Russisch: txt = "Печь для плавки"; break;
                            case Language.ChinesischTrad: txt = "冶煉爐"; break;
                            case Language.Japanisch: txt = "精錬炉"; break;
                            case Language.Italienisch: txt = "Fornace"; break;
                            case Language.Französisch: txt = "Four de fusion"; break;
                            case Language.Spanisch: txt = "Horno de fusión"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SNIPER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Schütze"; break;
                            case Language.Englisch: txt = "Sniper"; break;
                            case Language.Russisch: txt = "Снайпер"; break;
                            case Language.ChinesischTrad: txt = "狙擊手"; break;
                            case Language.Japanisch: txt = "スナイパー"; break;
                            case Language.Italienisch: txt = "Cecchino"; break;
                            case Language.Französisch: txt = "Tireur d'élite"; break;
                            case Language.Spanisch: txt = "Francotirador"; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    // Any name outside the nine listed keys ends here, in every language.
                    default:
                        throw new Exception("Tower Name nicht gefunden");
                }
                return txt;
            }

            // upgrades
            public static string Upgrade_mehrMana(int multiplier)
            {
                // Returns plain text with no color. For example, a multiplier of 3 with Englisch
                // active gives "Enemies drop X3 mana". The "X" is uppercase in every language.
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return string.Format("Gegner lassen X{0} Mana fallen", multiplier);
                    case Language.Englisch: return string.Format("Enemies drop X{0} mana", multiplier);
                    case Language.Russisch: return string.Format("Противники сбрасывают X{0} маны", multiplier);
                    case Language.ChinesischTrad: return string.Format("敵人掉落 X{0} 法力", multiplier);
                    case Language.Japanisch: return string.Format("敵はX{0}のマナをドロップします", multiplier);
                    case Language.Italienisch: return string.Format("I nemici lasciano cadere X{0} mana", multiplier);
                    case Language.Französisch: return string.Format("Les ennemis laissent tomber X{0} mana", multiplier);
                    case Language.Spanisch: return string.Format("Los enemigos dejan caer X{0} mana", multiplier);
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Upgrade_MehrTowerDamage(float damageMultiplier)
            {
                // Converts the multiplier into a percentage bonus. For 1.25 the code computes
                // (1.25 - 1) * 100 = 25, rounds it to 25 and formats it with LongWithDots.
                // Rounding also absorbs float error: 1.1f gives 10.0000024, which becomes 10.
                // Mathf.RoundToInt sends halves to the even integer, so 1.125 gives 12.5, which
                // becomes 12.
                var perc = Get.ToString.LongWithDots(Mathf.RoundToInt((damageMultiplier - 1) * 100));

                switch (CurrentLanguage)
                {
                    // Built by plain concatenation without color segments. The "+" and "%" are
                    // written literally around the formatted number in every language.
                    case Language.Deutsch: return "Alle Türme +" + perc + "% Schaden";
                    case Language.Englisch: return "All towers +" + perc + "% damage";
                    case Language.Russisch: return "Все башни +" + perc + "% урона";
                    case Language.ChinesischTrad: return "所有塔 +" + perc + "% 傷害";
                    case Language.Japanisch: return "すべてのタワーが+" + perc + "%のダメージ";
                    case Language.Italienisch: return "Tutti le torri +" + perc + "% danno";
                    case Language.Französisch: return "Toutes les tours +" + perc + "% de dégâts";
                    case Language.Spanisch: return "Todas las torres +" + perc + "% de daño";
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Upgrade_MehrSolarStrom(int multiplier)
            {
                // Uses a lowercase "x" before the number. For example, a multiplier of 2 with
                // Englisch active gives "Solar cell productivity x2".
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return string.Format("Solarzellenproduktivität x{0}", multiplier);
                    case Language.Englisch: return string.Format("Solar cell productivity x{0}", multiplier);
                    case Language.Russisch: return string.Format("Производительность солнечных панелей x{0}", multiplier);
                    case Language.ChinesischTrad: return string.Format("太陽能電池產量 x{0}", multiplier);
                    case Language.Japanisch: return string.Format("ソーラーパネルの生産性 x{0}", multiplier);
                    case Language.Italienisch: return string.Format("Produttività delle celle solari x{0}", multiplier);
                    case Language.Französisch: return string.Format("Productivité des cellules solaires x{0}", multiplier);
                    case Language.Spanisch: return string.Format("Productividad de células solares x{0}", multiplier);
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            // Building Descriptions
            public static string GetTowerDescription(string towerName)
            {
                string txt;
                // Uses the same ToUpper matching as TowerName and the same nine keys, so any name
                // TowerName accepts also has a description here. An unknown name throws "Tower
                // Beschreibung nicht gefunden" before the language is looked at.
                switch (towerName.ToUpper())
                {
                    // The cases follow a different order from TowerName. Order has no effect on a
                    // switch over string constants, so either can be reordered freely.
                    case "CRACKLEBOMBER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Dieser Turm feuert viele kleine Bomben ab, die Flächenschaden verursachen."; break;
                            case Language.Englisch: txt = "This tower fires many small bombs, all dealing area damage."; break;
                            case Language.Russisch: txt = "Эта башня выпускает множество маленьких бомб, наносящих урон по области."; break;
                            case Language.ChinesischTrad: txt = "這座塔會發射許多小型炸彈，造成範圍傷害。"; break;
                            case Language.Japanisch: txt = "このタワーは多数の小型爆弾を発射し、範囲ダメージを与えます。"; break;
                            case Language.Italienisch: txt = "Questa torre lancia tante piccole bombe che infliggono danni ad area."; break;
                            case Language.Französisch: txt = "Cette tour tire de nombreuses petites bombes infligeant des dégâts de zone."; break;
                            case Language.Spanisch: txt = "Esta torre lanza muchas bombas pequeñas que causan daño en área."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "FLAMETHROWER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Dieser Nahkampfturm setzt viele Gegner in Brand."; break;
                            case Language.Englisch: txt = "This melee tower sets many enemies on fire."; break;
                            case Language.Russisch: txt = "Эта башня ближнего боя поджигает множество врагов."; break;
                            case Language.ChinesischTrad: txt = "這座近戰塔會點燃許多敵人。"; break;
                            case Language.Japanisch: txt = "この近接タワーは多くの敵を燃やします。"; break;
                            case Language.Italienisch: txt = "Questa torre da mischia brucia molti nemici."; break;
                            case Language.Französisch: txt = "Cette tour de mêlée enflamme de nombreux ennemis."; break;
                            case Language.Spanisch: txt = "Esta torre cuerpo a cuerpo quema a muchos enemigos."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "GLUEGUN":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Verlangsamt Gegner."; break;
                            case Language.Englisch: txt = "Slows down enemies."; break;
                            case Language.Russisch: txt = "Замедляет врагов."; break;
                            case Language.ChinesischTrad: txt = "減緩敵人的速度。"; break;
                            case Language.Japanisch: txt = "敵の動きを遅くする。"; break;
                            case Language.Italienisch: txt = "Rallenta i nemici."; break;
                            case Language.Französisch: txt = "Ralentit les ennemis."; break;
                            case Language.Spanisch: txt = "Ralentiza a los enemigos."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    // The Nexus gets a "no description" text rather than an exception, so every
                    // key shared with TowerName yields a string.
                    case "NEXUS":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Keine Beschreibung."; break;
                            // The English placeholder is the single word "None." while the other
                            // languages spell out "no description".
                            case Language.Englisch: txt = "None."; break;
                            case Language.Russisch: txt = "Без описания."; break;
                            case Language.ChinesischTrad: txt = "無描述。"; break;
                            case Language.Japanisch: txt = "説明なし。"; break;
                            case Language.Italienisch: txt = "Nessuna descrizione."; break;
                            case Language.Französisch: txt = "Aucune description."; break;
                            case Language.Spanisch: txt = "Sin descripción."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SHOCKWAVE":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Verursacht Schaden in einem kleinen Bereich um das Gebäude."; break;
                            case Language.Englisch: txt = "Deals damage in a small area around the building."; break;
                            case Language.Russisch: txt = "Наносит урон в небольшой области вокруг здания."; break;
                            case Language.ChinesischTrad: txt = "對建築周圍的小範圍造成傷害。"; break;
                            case Language.Japanisch: txt = "建物の周囲の小範囲にダメージを与えます。"; break;
                            case Language.Italienisch: txt = "Infligge danni in una piccola area attorno all'edificio."; break;
                            case Language.Französisch: txt = "Inflige des dégâts dans une petite zone autour du bâtiment."; break;
                            case Language.Spanisch: txt = "Causa daño en un área pequeña alrededor del edificio."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SHOTGUN":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Feuert eine Streuung von Projektilen ab, trifft mehrere Gegner."; break;
                            case Language.Englisch: txt = "Fires a spread of projectiles, hitting multiple enemies."; break;
                            case Language.Russisch: txt = "Выпускает снаряды веером, поражая несколько врагов."; break;
                            case Language.ChinesischTrad: txt = "發射散彈，擊中多個敵人。"; break;
                            case Language.Japanisch: txt = "複数の敵を攻撃する散弾を発射する。"; break;
                            case Language.Italienisch: txt = "Spara una raffica di proiettili che colpisce più nemici."; break;
                            case Language.Französisch: txt = "Tire une salve de projectiles, touchant plusieurs ennemis."; break;
                            case Language.Spanisch: txt = "Dispara una ráfaga de proyectiles que golpea a varios enemigos."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    // This key contains a space, matching the TowerName key exactly.
                    case "SMALL BANK":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Erzeugt Gold am Ende einer gewonnenen Wave."; break;
                            case Language.Englisch: txt = "Generates gold at the end of a won wave."; break;
                            case Language.Russisch: txt = "Создает золото в конце выигранной волны."; break;
                            case Language.ChinesischTrad: txt = "在贏得一波攻勢後生成黃金。"; break;
                            case Language.Japanisch: txt = "ウェーブに勝利するとゴールドを生成します。"; break;
                            case Language.Italienisch: txt = "Genera oro alla fine di un'ondata vinta."; break;
                            case Language.Französisch: txt = "Génère de l'or à la fin d'une vague remportée."; break;
                            case Language.Spanisch: txt = "Genera oro al final de una oleada ganada."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SMELTER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Hoher Schaden über Zeit, lange Nachladezeit, zielt auf ein einzelnes Ziel."; break;
                            case Language.Englisch: txt = "High damage over time, long reload, focuses on a single enemy."; break;
                            case Language.Russisch: txt = "Наносит высокий урон с течением времени, долго перезаряжается, нацелен на одного врага."; break;
                            case Language.ChinesischTrad: txt = "持續造成高傷害，重新裝填時間長，專注於單一敵人。"; break;
                            case Language.Japanisch: txt = "高い継続ダメージ、長いリロード、単一の敵に集中攻撃。"; break;
                            case Language.Italienisch: txt = "Alto danno nel tempo, lunga ricarica, mira a un singolo nemico."; break;
                            case Language.Französisch: txt = "Inflige de lourds dégâts sur la durée, rechargement long, cible un seul ennemi."; break;
                            case Language.Spanisch: txt = "Daño alto por segundo, recarga larga, enfocado en un solo enemigo."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    case "SNIPER":
                        switch (CurrentLanguage)
                        {
                            case Language.Deutsch: txt = "Verursacht Einzelschaden pro Schuss."; break;
                            case Language.Englisch: txt = "Deals single damage per shot."; break;
                            case Language.Russisch: txt = "Наносит одиночный урон за выстрел."; break;
                            case Language.ChinesischTrad: txt = "每次射擊造成單體傷害。"; break;
                            case Language.Japanisch: txt = "一発ごとに単体ダメージを与える。"; break;
                            case Language.Italienisch: txt = "Infligge danno singolo per ogni colpo."; break;
                            case Language.Französisch: txt = "Inflige des dégâts ciblés à chaque tir."; break;
                            case Language.Spanisch: txt = "Inflige daño individual por disparo."; break;
                            default: throw new Exception("Sprache nicht gefunden");
                        }
                        break;
                    default:
                        throw new Exception("Tower Beschreibung nicht gefunden");
                }

                return txt;

            }
            /// <summary>
            /// Returns three colored lines joined by "\n": placed count, bought count and footprint
            /// size. Both counts are requested from buildingManager and formatted before the
            /// language switch, so they are fetched even when the switch then throws. A null
            /// buildingManager throws NullReferenceException at the first call.
            /// </summary>
            public static string BuildingStatsInfo(BuildingManager buildingManager, SO.Building sobj)
            {
                // The placed count for this building goes through FormatedNumber, so the count's
                // display follows that helper.
                string platziert = Get.ToString.FormatedNumber(buildingManager.GetPlacedBuildingCount(sobj));
                // The bought count is kept separate from the placed count, so the two lines can
                // differ.
                string gekauft = Get.ToString.FormatedNumber(buildingManager.GetBoughtBuildingsCount(sobj));
                // Built from sobj.With and sobj.Height with string.Format. For example, 2 and 3
                // give "2x3", which is shown in highlight color like the counts.
                string groesse = string.Format("{0}x{1}", sobj.With, sobj.Height);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch:
                        // Each line is a separate GenerateColoredText call. The newline is joined
                        // between the results rather than placed inside a segment, so no line
                        // break carries a color.
                        return
                            Get.UI.GenerateColoredText(
                            ("Platziert: ", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Gekauft: ", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Größe: ", Col_txt_main), (groesse, Col_txt_highlight));
                    case Language.Englisch:
                        return
                            Get.UI.GenerateColoredText(
                            ("Placed: ", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Purchased: ", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Size: ", Col_txt_main), (groesse, Col_txt_highlight));
                    case Language.Russisch:
                        return
                            Get.UI.GenerateColoredText(
                            ("Размещено: ", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Куплено: ", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Размер: ", Col_txt_main), (groesse, Col_txt_highlight));
                    // This case uses full-width colons with no trailing space on all three labels.
                    case Language.ChinesischTrad:
                        return
                            Get.UI.GenerateColoredText(
                            ("已放置：", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("已購買：", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("尺寸：", Col_txt_main), (groesse, Col_txt_highlight));
                    case Language.Japanisch:
                        return
                            Get.UI.GenerateColoredText(
                            ("配置済み: ", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("購入済み: ", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("サイズ: ", Col_txt_main), (groesse, Col_txt_highlight));
                    case Language.Italienisch:
                        return
                            Get.UI.GenerateColoredText(
                            ("Posizionati: ", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Acquistati: ", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Dimensione: ", Col_txt_main), (groesse, Col_txt_highlight));
                    // This case puts a space before each colon, following French punctuation,
                    // unlike the other cases.
                    case Language.Französisch:
                        return
                            Get.UI.GenerateColoredText(
                            ("Placés : ", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Achetés : ", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Taille : ", Col_txt_main), (groesse, Col_txt_highlight));
                    case Language.Spanisch:
                        return
                            Get.UI.GenerateColoredText(
                            ("Colocados: ", Col_txt_main), (platziert, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Comprados: ", Col_txt_main), (gekauft, Col_txt_highlight))
                            + "\n" +
                            Get.UI.GenerateColoredText(
                            ("Tamaño: ", Col_txt_main), (groesse, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            // GameManager
            public static string GetBuyButtonText(double metalPrice)
            {
                // The price is formatted once with FormatedNumber. The color roles are swapped
                // here: the action word gets Col_txt_highlight and the price Col_txt_main. The
                // "\n" inside the first segment puts the price on a second line.
                var mp = Get.ToString.FormatedNumber(metalPrice);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Kaufen\n", Col_txt_highlight), (mp, Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Buy\n", Col_txt_highlight), (mp, Col_txt_main));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Купить\n", Col_txt_highlight), (mp, Col_txt_main));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("購買\n", Col_txt_highlight), (mp, Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("購入\n", Col_txt_highlight), (mp, Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Compra\n", Col_txt_highlight), (mp, Col_txt_main));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Acheter\n", Col_txt_highlight), (mp, Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Comprar\n", Col_txt_highlight), (mp, Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string GetUnlockButtonText(double goldPrice)
            {
                // Same two-line layout and swapped colors as the buy button, showing the gold
                // price under the localized unlock word.
                var gp = Get.ToString.FormatedNumber(goldPrice);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Freischalten\n", Col_txt_highlight), (gp, Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Unlock\n", Col_txt_highlight), (gp, Col_txt_main));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Разблокировать\n", Col_txt_highlight), (gp, Col_txt_main));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("解鎖\n", Col_txt_highlight), (gp, Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("アンロック\n", Col_txt_highlight), (gp, Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Sblocca\n", Col_txt_highlight), (gp, Col_txt_main));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Déverrouiller\n", Col_txt_highlight), (gp, Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Desbloquear\n", Col_txt_highlight), (gp, Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            // Settings
            public static string GetShadowLevelText(SettingsManager.ShadowLevel level)
            {
                // Switches on the language first and on the level second. An unknown language
                // throws "Sprache nicht gefunden" whatever the level. An unknown level inside a
                // valid language throws a message written in that language.
                switch (CurrentLanguage)
                {
                    case Language.Deutsch:
                        switch (level)
                        {
                            // The five levels map to fixed words. Adding a ShadowLevel member
                            // requires a case in all eight inner switches, or that level throws.
                            case SettingsManager.ShadowLevel.Off: return "Aus";
                            case SettingsManager.ShadowLevel.Low: return "Niedrig";
                            case SettingsManager.ShadowLevel.Medium: return "Mittel";
                            case SettingsManager.ShadowLevel.High: return "Hoch";
                            case SettingsManager.ShadowLevel.VeryHigh: return "Sehr Hoch";
                            // Unlike the German-only default used elsewhere, each inner default
                            // here carries its message in the active language.
                            default: throw new Exception("Level nicht gefunden");
                        }
                    case Language.Englisch:
                        switch (level)
                        {
                            case SettingsManager.ShadowLevel.Off: return "Off";
                            case SettingsManager.ShadowLevel.Low: return "Low";
                            case SettingsManager.ShadowLevel.Medium: return "Medium";
                            case SettingsManager.ShadowLevel.High: return "High";
                            case SettingsManager.ShadowLevel.VeryHigh: return "Very High";
                            default: throw new Exception("Level not found");
                        }
                    case Language.Russisch:
                        switch (level)
                        {
                            case SettingsManager.ShadowLevel.Off: return "Выключено";
                            case SettingsManager.ShadowLevel.Low: return "Низкий";
                            case SettingsManager.ShadowLevel.Medium: return "Средний";
                            case SettingsManager.ShadowLevel.High: return "Высокий";
                            case SettingsManager.ShadowLevel.VeryHigh: return "Очень Высокий";
                            default: throw new Exception("Уровень не найден");
                        }
                    case Language.ChinesischTrad:
                        switch (level)
                        {
                            case SettingsManager.ShadowLevel.Off: return "關閉";
                            case SettingsManager.ShadowLevel.Low: return "低";
                            case SettingsManager.ShadowLevel.Medium: return "中等";
                            case SettingsManager.ShadowLevel.High: return "高";
                            case SettingsManager.ShadowLevel.VeryHigh: return "極高";
                            default: throw new Exception("級別未找到");
                        }
                    case Language.Japanisch:
                        switch (level)
                        {
                            case SettingsManager.ShadowLevel.Off: return "オフ";
                            case SettingsManager.ShadowLevel.Low: return "低";
                            case SettingsManager.ShadowLevel.Medium: return "中程度";
                            case SettingsManager.ShadowLevel.High: return "高";
                            case SettingsManager.ShadowLevel.VeryHigh: return "非常に高い";
                            default: throw new Exception("レベルが見つかりません");
                        }
                    case Language.Italienisch:
                        switch (level)
                        {
                            case SettingsManager.ShadowLevel.Off: return "Spento";
                            case SettingsManager.ShadowLevel.Low: return "Basso";
                            case SettingsManager.ShadowLevel.Medium: return "Medio";
                            case SettingsManager.ShadowLevel.High: return "Alto";
                            case SettingsManager.ShadowLevel.VeryHigh: return "Molto Alto";
                            default: throw new Exception("Livello non trovato");
                        }
                    case Language.Französisch:
                        switch (level)
                        {
                            case SettingsManager.ShadowLevel.Off: return "Désactivé";
                            case SettingsManager.ShadowLevel.Low: return "Faible";
                            case SettingsManager.ShadowLevel.Medium: return "Moyen";
                            case SettingsManager.ShadowLevel.High: return "Élevé";
                            case SettingsManager.ShadowLevel.VeryHigh: return "Très Élevé";
                            default: throw new Exception("Niveau non trouvé");
                        }
                    case Language.Spanisch:
                        switch (level)
                        {
                            case SettingsManager.ShadowLevel.Off: return "Apagado";
                            case SettingsManager.ShadowLevel.Low: return "Bajo";
                            case SettingsManager.ShadowLevel.Medium: return "Medio";
                            case SettingsManager.ShadowLevel.High: return "Alto";
                            case SettingsManager.ShadowLevel.VeryHigh: return "Muy Alto";
                            default: throw new Exception("Nivel no encontrado");
                        }
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            // Farm
            public static string Farm_Workload(float percentageWorkload)
            {
                // The percentage is formatted by the Pro helper before the switch. The result is
                // plain concatenation with no color segments.
                var pWorkload = Get.ToString.Pro(percentageWorkload);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return "Arbeitsbelastung: " + pWorkload;
                    case Language.Englisch: return "Workload: " + pWorkload;
                    case Language.Russisch: return "Нагрузка: " + pWorkload;
                    case Language.ChinesischTrad: return "工作負荷: " + pWorkload;
                    case Language.Japanisch: return "作業負荷: " + pWorkload;
                    case Language.Italienisch: return "Carico di lavoro: " + pWorkload;
                    case Language.Französisch: return "Charge de travail: " + pWorkload;
                    case Language.Spanisch: return "Carga de trabajo: " + pWorkload;
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Farm_TOTAL(double totalProducedAmount)
            {
                // The total goes through FormatedNumber and is appended to a plain label, with no
                // color segments.
                var tpa = Get.ToString.FormatedNumber(totalProducedAmount);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return "Gesamtproduziert: " + tpa;
                    case Language.Englisch: return "Total Produced: " + tpa;
                    case Language.Russisch: return "Всего произведено: " + tpa;
                    case Language.ChinesischTrad: return "總生產: " + tpa;
                    case Language.Japanisch: return "総生産量: " + tpa;
                    case Language.Italienisch: return "Totale prodotto: " + tpa;
                    case Language.Französisch: return "Total produit: " + tpa;
                    case Language.Spanisch: return "Total producido: " + tpa;
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            public static string GetFactoryName(int farmGroupIdx)
            {
                // Adds one to the index for display, so index 0 reads as "Factory 1". Under C#'s
                // default unchecked arithmetic, int.MaxValue would wrap to a negative number here.
                string num = (farmGroupIdx + 1).ToString();
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return "Fabrik " + num;
                    case Language.Englisch: return "Factory " + num;
                    case Language.Russisch: return "Фабрика " + num;
                    case Language.ChinesischTrad: return "工廠 " + num;
                    case Language.Japanisch: return "工場 " + num;
                    case Language.Italienisch: return "Fabbrica " + num;
                    case Language.Französisch: return "Usine " + num;
                    case Language.Spanisch: return "Fábrica " + num;
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string FormattedTime(double seconds)
            {
                // Local function that picks the seconds unit for the current language. It is only
                // called on the branch for one second or more.
                string GetTimeUnitForSeconds()
                {
                    switch (CurrentLanguage)
                    {
                        case Language.Deutsch: return "s";
                        case Language.Englisch: return "s";
                        case Language.Russisch: return "с";
                        case Language.ChinesischTrad: return "秒";
                        case Language.Japanisch: return "秒";
                        case Language.Italienisch: return "s";
                        case Language.Französisch: return "s";
                        case Language.Spanisch: return "s";
                        default: throw new Exception("Sprache nicht gefunden");
                    }
                }
                
                // Local function that picks the milliseconds unit. The CJK cases use whole words
                // rather than an abbreviation.
                string GetTimeUnitForMilliseconds()
                {
                    switch (CurrentLanguage)
                    {
                        case Language.Deutsch: return "ms";
                        case Language.Englisch: return "ms";
                        case Language.Russisch: return "мс";
                        case Language.ChinesischTrad: return "毫秒";
                        case Language.Japanisch: return "ミリ秒";
                        case Language.Italienisch: return "ms";
                        case Language.Französisch: return "ms";
                        case Language.Spanisch: return "ms";
                        default: throw new Exception("Sprache nicht gefunden");
                    }
                }

                // Rejects negative input with ArgumentOutOfRangeException before any language
                // lookup. That exception is raised even when the language is also invalid.
                if (seconds < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(seconds), "Die Zeit in Sekunden darf nicht negativ sein.");
                }

                string result;
                string timeUnit;

                // One second and above is shown in seconds, everything below in milliseconds.
                // Exactly 1 takes the seconds branch and gives "1 s".
                if (seconds >= 1)
                {
                    // The "0.#" format keeps at most one decimal and drops a trailing zero, using
                    // the current culture's decimal separator. For example, 2.34 gives "2.3", 3.0
                    // gives "3" and 59.96 gives "60".
                    result = seconds.ToString("0.#");
                    timeUnit = GetTimeUnitForSeconds();
                }
                else
                {
                    // The int cast truncates rather than rounds. For example, 0.2567 gives 256.7,
                    // which becomes "256", and 0.0004 gives 0.4, which becomes "0" and is shown as
                    // "0 ms".
                    result = ((int)(seconds * 1000)).ToString();
                    timeUnit = GetTimeUnitForMilliseconds();
                }

                // A single space joins number and unit in every language, so a CJK result reads
                // like "2.3 秒". The unit lookup runs last, so an invalid language throws only
                // after the number is formatted.
                return result + " " + timeUnit;
            }

            // Energy
            public static string Energy_Solar_GetConstructionTimeText(float buildTime)
            {
                // The "0" format rounds to whole seconds using the current culture. For example,
                // 12.6 shows as "13" and 12.4 as "12". The unit is appended as literal text after
                // a space.
                var bTime = buildTime.ToString("0");
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return "Bauzeit: " + bTime + " s";
                    case Language.Englisch: return "Construction Time: " + bTime + " s";
                    case Language.Russisch: return "Время строительства: " + bTime + " с";
                    case Language.ChinesischTrad: return "建造時間: " + bTime + " 秒";
                    case Language.Japanisch: return "建設時間: " + bTime + " 秒";
                    case Language.Italienisch: return "Tempo di costruzione: " + bTime + " s";
                    case Language.Französisch: return "Temps de construction: " + bTime + " s";
                    case Language.Spanisch: return "Tiempo de construcción: " + bTime + " s";
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Solar_GetCreatingSolarCellsText(double solarCreateNewCount)
            {
                switch (CurrentLanguage)
                {
                    // Math.Round on a double rounds halves to the even integer, so 2.5 shows as
                    // "2" and 3.5 as "4". The rounding and formatting sit inside each case, so
                    // they run only for the language that matches.
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Erstelle ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" Neue Paneele", Col_txt_main));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Creating ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" New Panels", Col_txt_main));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Создание ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" Новых панелей", Col_txt_main));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("創建 ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" 新面板", Col_txt_main));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("作成中 ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" 新しいパネル", Col_txt_main));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Creando ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" Nuovi pannelli", Col_txt_main));
                    // The French case leaves out the word for "new" that the other cases include,
                    // so its text is shorter.
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Création de ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" Panneaux", Col_txt_main));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Creando ", Col_txt_main), (Get.ToString.FormatedNumber(Math.Round(solarCreateNewCount)), Col_txt_highlight), (" Nuevos paneles", Col_txt_main));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Solar_GetSolarCellsCountText(double solarCount)
            {
                // Rounds to a whole number with the same round-half-to-even rule before
                // FormatedNumber. For example, 4.5 cells show as 4 and 5.5 as 6.
                string sCount = Get.ToString.FormatedNumber(Math.Round(solarCount));
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Solarzellen: ", Col_txt_main), (sCount, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Solar Cells: ", Col_txt_main), (sCount, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Солнечные панели: ", Col_txt_main), (sCount, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("太陽能電池: ", Col_txt_main), (sCount, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("ソーラーパネル: ", Col_txt_main), (sCount, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Pannelli solari: ", Col_txt_main), (sCount, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Panneaux solaires: ", Col_txt_main), (sCount, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Celdas solares: ", Col_txt_main), (sCount, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Solar_GetConstructionWorkerCountText(double buildersCount)
            {
                // The worker count is also rounded with Math.Round before formatting, so a
                // fractional count never appears.
                string bc = Get.ToString.FormatedNumber(Math.Round(buildersCount));
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Bauarbeiter: ", Col_txt_main), (bc, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Construction Workers: ", Col_txt_main), (bc, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Строители: ", Col_txt_main), (bc, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("建設工人: ", Col_txt_main), (bc, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("建設労働者: ", Col_txt_main), (bc, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Operai edili: ", Col_txt_main), (bc, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Travailleurs de construction: ", Col_txt_main), (bc, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Trabajadores de construcción: ", Col_txt_main), (bc, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Solar_GetEnergyPerSecondText(double energyPerSecond)
            {
                // Not rounded before FormatedNumber, so any fraction in the rate is handled by
                // that helper alone.
                string epSecond = Get.ToString.FormatedNumber(energyPerSecond);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Energie pro Sekunde: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Energy Per Second: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Энергия в секунду: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("每秒能源: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("秒あたりのエネルギー: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Energia per secondo: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Énergie par seconde: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Energía por segundo: ", Col_txt_main), (epSecond, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Akku_GetMaxEnergyAmountText(double maxEnergyAmount)
            {
                // The capacity goes straight to FormatedNumber with no rounding step, and no unit
                // segment is added.
                string maxEnergy = Get.ToString.FormatedNumber(maxEnergyAmount);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Kapazität: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Capacity: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Ёмкость: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("容量: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("容量: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Capacità: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Capacité: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Capacidad: ", Col_txt_main), (maxEnergy, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Hanger_GetDroneSpeedText(float droneSpeed)
            {
                // Uses 2 as the rounding helper's second argument. No unit segment is added to the
                // speed.
                string droneSpd = Get.ToString.Round(droneSpeed, 2);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Drohnen-Geschwindigkeit: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Drone Speed: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Скорость дронов: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("無人機速度: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("ドローン速度: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Velocità del drone: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Vitesse du drone: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Velocidad del dron: ", Col_txt_main), (droneSpd, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Hanger_GetDroneEnergyCapacityText(double droneEnergyCapacity)
            {
                // Formatted with FormatedNumber and shown as two segments with no unit.
                string drcap = Get.ToString.FormatedNumber(droneEnergyCapacity);
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Drohnen-Energie-Kapazität: ", Col_txt_main), (drcap, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Drone Energy Capacity: ", Col_txt_main), (drcap, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Емкость энергии дронов: ", Col_txt_main), (drcap, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("無人機能源容量: ", Col_txt_main), (drcap, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("ドローンエネルギー容量: ", Col_txt_main), (drcap, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Capacità energetica del drone: ", Col_txt_main), (drcap, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Capacité énergétique du drone: ", Col_txt_main), (drcap, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Capacidad energética del dron: ", Col_txt_main), (drcap, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string Energy_Hanger_GetDroneCountText(int droneCount)
            {
                // Uses int.ToString directly rather than FormatedNumber, so the count gets no
                // formatting from that helper.
                var dcount = droneCount.ToString();
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return Get.UI.GenerateColoredText(("Drohnenanzahl: ", Col_txt_main), (dcount, Col_txt_highlight));
                    case Language.Englisch: return Get.UI.GenerateColoredText(("Drone Count: ", Col_txt_main), (dcount, Col_txt_highlight));
                    case Language.Russisch: return Get.UI.GenerateColoredText(("Количество дронов: ", Col_txt_main), (dcount, Col_txt_highlight));
                    case Language.ChinesischTrad: return Get.UI.GenerateColoredText(("無人機數量: ", Col_txt_main), (dcount, Col_txt_highlight));
                    case Language.Japanisch: return Get.UI.GenerateColoredText(("ドローンの数: ", Col_txt_main), (dcount, Col_txt_highlight));
                    case Language.Italienisch: return Get.UI.GenerateColoredText(("Numero di droni: ", Col_txt_main), (dcount, Col_txt_highlight));
                    case Language.Französisch: return Get.UI.GenerateColoredText(("Nombre de drones: ", Col_txt_main), (dcount, Col_txt_highlight));
                    case Language.Spanisch: return Get.UI.GenerateColoredText(("Cantidad de drones: ", Col_txt_main), (dcount, Col_txt_highlight));
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            // FlyingText
            public static string FlyingText_GebäudeKannNichtVerschobenWerden()
            {
                // Takes no arguments and returns a fixed sentence for the active language.
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return "Gebäude kann nicht verschoben werden!";
                    case Language.Englisch: return "Building cannot be moved!";
                    case Language.Russisch: return "Здание нельзя перемещать!";
                    case Language.ChinesischTrad: return "建築無法移動！";
                    case Language.Japanisch: return "建物は移動できません！";
                    case Language.Italienisch: return "L'edificio non può essere spostato!";
                    case Language.Französisch: return "Le bâtiment ne peut pas être déplacé !";
                    case Language.Spanisch: return "¡El edificio no se puede mover!";
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            /// <summary>
            /// A fixed sentence, used in place of the "cannot be moved" text whenever moving has to
            /// wait until the wave ends.
            /// </summary>
            public static string FlyingText_GebäudeKannNachDerWelleVerschobenWerden()
            {
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return "Kann nach der Welle verschoben werden!";
                    case Language.Englisch: return "Can be moved after the wave!";
                    case Language.Russisch: return "Можно переместить после волны!";
                    case Language.ChinesischTrad: return "波後可移動！";
                    case Language.Japanisch: return "ウェーブ後に移動できます！";
                    case Language.Italienisch: return "Può essere spostato dopo l'onda!";
                    case Language.Französisch: return "Peut être déplacé après la vague !";
                    case Language.Spanisch: return "¡Se puede mover después de la ola!";
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string FlyingText_Gold()
            {
                // Returns only the currency word with a leading space, so a caller can append it
                // directly after a formatted amount.
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return " Gold";
                    case Language.Englisch: return " Gold";
                    case Language.Russisch: return " Золото";
                    case Language.ChinesischTrad: return " 黃金";
                    case Language.Japanisch: return " ゴールド";
                    case Language.Italienisch: return " Oro";
                    case Language.Französisch: return " Or";
                    case Language.Spanisch: return " Oro";
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }
            public static string FlyingText_Energy()
            {
                // Same shape as the gold suffix: a leading space followed by the word for energy
                // in the active language.
                switch (CurrentLanguage)
                {
                    case Language.Deutsch: return " Energie";
                    case Language.Englisch: return " Energy";
                    case Language.Russisch: return " Энергия";
                    case Language.ChinesischTrad: return " 能量";
                    case Language.Japanisch: return " エネルギー";
                    case Language.Italienisch: return " Energia";
                    case Language.Französisch: return " Énergie";
                    case Language.Spanisch: return " Energía";
                    default: throw new Exception("Sprache nicht gefunden");
                }
            }

            // Quests
            public static string TranslateQuest(QuestManager.QuestTyp questTyp)
            {
                // Starts as an empty string. This initial value is what comes back when no
                // language case matches, because the outer switch has no default.
                string nachricht = "";
                // Switches on the language first, then on the quest. Each inner switch lists the
                // same 23 quest values, so adding a QuestTyp member means adding a case to all
                // eight inner switches.
                switch (CurrentLanguage)
                {
                    case Language.Deutsch:
                        switch (questTyp)
                        {
                            // QuestGroup1 maps to an empty string in every language rather than
                            // throwing, so callers get "" for it.
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "Einen Turm freischalten"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "Einen Turm kaufen"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "Shop schließen"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "Platziere den Turm"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "Platziere den Nexus"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "Starte Welle"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "Verteidige Nexus"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "Zweiten Turm freischalten"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "Grundstück kaufen"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "Ein Solarpanel kaufen"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "Den Akkumulator upgraden"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "Kaufe eine Fabrik"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "Eine Drohne kaufen"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "Drohnenkapazität upgraden"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "Die Bank platzieren"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "Eine Bank kaufen"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "Die Bank upgraden"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "Das Nexus bewegen"; break;
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "Warten bis Energie geliefert wird"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "Batterievolumen im Turm upgraden"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "Einen Solarkonstrukteur kaufen"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "Metallpenetration an einem Turm freischalten"; break;
                            // An unlisted quest value throws with the same English message in
                            // every language.
                            default: throw new Exception("Unknown quest");
                        }
                        break;
                    case Language.Englisch:
                        switch (questTyp)
                        {
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "Unlock one tower"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "Buy one tower"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "Close Shop"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "Place the tower"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "Place the Nexus"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "Start wave"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "Defend Nexus"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "Unlock second tower"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "Buy Land"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "Buy one solar panel"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "Upgrade the Accumulator"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "Buy a factory"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "Buy one drone"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "Upgrade drone capacity"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "Place the bank"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "Buy one bank"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "Upgrade the bank"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "Move the Nexus"; break;
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "Wait till energy is delivered"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "Upgrade battery volume inside tower"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "Buy one Solar construction worker"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "Unlock metal penetration at a tower"; break;
                            default: throw new Exception("Unknown quest");
                        }
                        break;
                    case Language.Russisch:
                        switch (questTyp)
                        {
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "Разблокировать одну башню"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "Купить одну башню"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "Закрыть магазин"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "Разместить башню"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "Разместить Нексус"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "Начать волну"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "Защищать Нексус"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "Разблокировать вторую башню"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "Купить участок"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "Купить одно солнечное панно"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "Улучшить аккумулятор"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "Купи фабрику"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "Купить вторую дрон"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "Улучшить емкость дрона"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "Разместить банк"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "Купить банк"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "Улучшить банк"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "Переместить Нексус"; break;
                            // Russian quest texts run much longer than the English ones, which
                            // matters for any fixed-width display of the result.
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "Ждать, пока энергия будет доставлена"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "Улучшить объем энергии в башне"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "Купить рабочего для строительства солнечных панелей"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "Разблокировать металлическое проникновение на одной башне"; break;
                            default: throw new Exception("Unknown quest");
                        }
                        break;
                    case Language.ChinesischTrad:
                        switch (questTyp)
                        {
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "解鎖一個塔"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "購買一個塔"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "關閉商店"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "放置塔"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "放置Nexus"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "開始波浪"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "保護Nexus"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "解鎖第二個塔"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "購買土地"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "購買一個太陽能板"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "升級積蓄裝置"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "購買一個工廠"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "購買第二個無人機"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "升級無人機容量"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "放置銀行"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "購買一個銀行"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "升級銀行"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "移動Nexus"; break;
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "等待能源交付"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "升級塔內的電池容量"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "購買太陽能建設工人"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "解鎖一座塔的金屬穿透"; break;
                            default: throw new Exception("Unknown quest");
                        }
                        break;
                    case Language.Japanisch:
                        switch (questTyp)
                        {
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "1つのタワーをアンロック"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "1つのタワーを購入"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "ショップを閉じる"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "タワーを配置"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "ネクサスを配置"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "ウェーブ開始"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "ネクサスを守る"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "2つ目のタワーをアンロック"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "土地を購入"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "1つの太陽光パネルを購入"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "蓄電池をアップグレード"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "工場を購入する"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "2つ目のドローンを購入"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "ドローン容量をアップグレード"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "銀行を配置"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "1つの銀行を購入"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "銀行をアップグレード"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "ネクサスを移動"; break;
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "エネルギーが届くまで待つ"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "タワー内の電池容量をアップグレード"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "太陽光建設作業員を購入"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "一つのタワーで金属貫通を解除する"; break;
                            default: throw new Exception("Unknown quest");
                        }
                        break;
                    case Language.Italienisch:
                        switch (questTyp)
                        {
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "Sblocca una torre"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "Compra una torre"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "Chiudi il negozio"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "Posiziona la torre"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "Posiziona il Nexus"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "Avvia la onda"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "Difendi il Nexus"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "Sblocca la seconda torre"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "Acquista terreno"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "Compra un pannello solare"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "Migliora l'Accumulatore"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "Compra una fábrica"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "Compra un drone"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "Migliora la capacità del drone"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "Posiziona la banca"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "Compra una banca"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "Migliora la banca"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "Sposta il Nexus"; break;
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "Aspetta che l'energia venga consegnata"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "Migliora il volume della batteria nella torre"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "Compra un lavoratore per la costruzione solare"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "Sbloccare la penetrazione metallica su una torre"; break;
                            default: throw new Exception("Unknown quest");
                        }
                        break;
                    case Language.Französisch:
                        switch (questTyp)
                        {
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "Déverrouiller une tour"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "Acheter une tour"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "Fermer la boutique"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "Placez la tour"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "Placez le Nexus"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "Démarrer la vague"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "Défendez le Nexus"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "Déverrouiller la deuxième tour"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "Acheter un terrain"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "Acheter un panneau solaire"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "Améliorer l'accumulateur"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "Acheter une usine"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "Acheter un drone"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "Améliorer la capacité du drone"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "Placer la banque"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "Acheter une banque"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "Améliorer la banque"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "Déplacer le Nexus"; break;
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "Attendre la livraison de l'énergie"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "Améliorer le volume de la batterie dans la tour"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "Acheter un travailleur en construction solaire"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "Déverrouiller la pénétration métallique sur une tour"; break;
                            default: throw new Exception("Unknown quest");
                        }
                        break;
                    case Language.Spanisch:
                        switch (questTyp)
                        {
                            case Logic.QuestManager.QuestTyp.QuestGroup1: nachricht = ""; break;
                            case Logic.QuestManager.QuestTyp.UnlockFirstTower: nachricht = "Desbloquear una torre"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstTower: nachricht = "Comprar una torre"; break;
                            case Logic.QuestManager.QuestTyp.CloseBuyNewBuilidingPannel: nachricht = "Cerrar la tienda"; break;
                            case Logic.QuestManager.QuestTyp.PlaceYourFirstTower: nachricht = "Coloca la torre"; break;
                            case Logic.QuestManager.QuestTyp.PlaceNexus: nachricht = "Coloca el Nexus"; break;
                            case Logic.QuestManager.QuestTyp.StartWave: nachricht = "Iniciar ola"; break;
                            case Logic.QuestManager.QuestTyp.VerteidiegeNexus: nachricht = "Defender el Nexus"; break;
                            case Logic.QuestManager.QuestTyp.UnlockSecondTower: nachricht = "Desbloquear segunda torre"; break;
                            case Logic.QuestManager.QuestTyp.BuyNewChunk: nachricht = "Comprar terreno"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstSolarPannel: nachricht = "Comprar un panel solar"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstAccu: nachricht = "Mejorar el acumulador"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstFarm: nachricht = "Comprar una fábrica"; break;
                            case Logic.QuestManager.QuestTyp.BuySecondDrone: nachricht = "Comprar un dron"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeFirstDroneCapacity: nachricht = "Mejorar la capacidad del dron"; break;
                            case Logic.QuestManager.QuestTyp.PlaceBank: nachricht = "Colocar el banco"; break;
                            case Logic.QuestManager.QuestTyp.BuyFirstBank: nachricht = "Comprar un banco"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeBank: nachricht = "Mejorar el banco"; break;
                            case Logic.QuestManager.QuestTyp.MoveNexus: nachricht = "Mover el Nexus"; break;
                            case Logic.QuestManager.QuestTyp.WaitTillEnergyIsDeliverd: nachricht = "Esperar hasta que se entregue la energía"; break;
                            case Logic.QuestManager.QuestTyp.UpgradeEnergyVolumeInTower: nachricht = "Mejorar el volumen de batería dentro de la torre"; break;
                            case Logic.QuestManager.QuestTyp.BuyConstructionWorker: nachricht = "Comprar trabajador de construcción solar"; break;
                            case Logic.QuestManager.QuestTyp.UnlockMetallicPenetration: nachricht = "Desbloquear penetración metálica en una torre"; break;
                            default: throw new Exception("Unknown quest");
                        }
                        // After an inner switch assigns nachricht, control leaves the outer switch
                        // and reaches the single return below.
                        break;
                }
                // Returns the text chosen above, or the initial empty string when the language
                // matched no case.
                return nachricht;
            }
        }
    }
}
