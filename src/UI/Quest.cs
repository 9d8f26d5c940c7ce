using System.Collections.Generic;
using Logic;
using Sprache;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// Quest list: one QuestSlot per quest, made when the quest first becomes visible. The list is
    /// shown only while the tutorial setting is on.
    /// </summary>
    public class Quest : MonoBehaviour
    {
        [SerializeField] private GameObject mainPannel;
        [SerializeField] private QuestSlot instObj_QuestSlot;
        [SerializeField] private ElasticLayoutGroup elasticLayoutGroup;

        private SettingsManager settingsManager;
        private readonly Dictionary<QuestManager.QuestTyp, QuestSlot> slots = new Dictionary<QuestManager.QuestTyp, QuestSlot>();

        public void ConnectToGame(QuestManager questManager, SettingsManager settingsManager)
        {
            this.settingsManager = settingsManager;

            // A new game starts with an empty list.
            foreach (var slot in slots.Values)
                Destroy(slot.gameObject);
            slots.Clear();
        }

        public void OnQuestChenged(QuestManager.QuestTyp questTyp, QuestManager.QuestStausTyp oldStatus, QuestManager.QuestStausTyp newStatus)
        {
            if (newStatus == QuestManager.QuestStausTyp.Visable)
            {
                QuestSlot slot = GetSlot(questTyp);
                slot.SetText(LanguageManager.To.TranslateQuest(questTyp));
                slot.Show();
            }
            else if (slots.TryGetValue(questTyp, out QuestSlot slot))
            {
                // A visible quest that completes fills its bar and then hides itself.
                if (newStatus == QuestManager.QuestStausTyp.Compleded && oldStatus == QuestManager.QuestStausTyp.Visable)
                    slot.Done();
                else
                    slot.Hide();
            }
        }

        private QuestSlot GetSlot(QuestManager.QuestTyp questTyp)
        {
            if (slots.TryGetValue(questTyp, out QuestSlot slot))
                return slot;

            slot = Instantiate(instObj_QuestSlot, elasticLayoutGroup.transform);
            slot.QuestTyp = questTyp;
            slot.elasticLayoutGroup = elasticLayoutGroup;
            slot.Init();
            slots.Add(questTyp, slot);
            return slot;
        }

        private void Update()
        {
            if (settingsManager == null)
                return;

            // Writes only on a change, because the setting can be switched during the game.
            if (mainPannel.activeSelf != settingsManager.ShowTutorial)
                mainPannel.SetActive(settingsManager.ShowTutorial);
        }
    }
}
