/*
 * Colours the TMP_Text on the same GameObject from the scene's single PrefabManager according to
 * colorMode, once in Start; with ExecuteAlways this also runs in the editor.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UI;
using UnityEngine;

[ExecuteAlways]
public class TextColorHandler : MonoBehaviour
{
    [SerializeField] private EColorMode colorMode;

    public enum EColorMode { main, secondary, heiglighted, energy}

    private void Start()
    {
        UpdateColor();
    }

    /// <summary>
    /// Throws unless exactly one PrefabManager is found; FindObjectsByType skips inactive objects
    /// by default, so an inactive one counts as missing.
    /// </summary>
    private void UpdateColor()
    {
        List<UI.PrefabManager> prefabs  = FindObjectsWithScript<UI.PrefabManager>();
        if(prefabs.Count != 1)
            throw new Exception($"Erwartet wurde genau ein PrefabManager, gefunden: {prefabs.Count}");
        UI.PrefabManager prefabManager = prefabs[0];

        TMP_Text textComponent = gameObject.GetComponent<TMP_Text>();

        // The text component must sit on this same GameObject; children are not searched.
        if(textComponent == null)
            throw new Exception("TMP_Text-Komponente wurde nicht gefunden auf: " + gameObject.name);

        switch (colorMode)
        {
            case EColorMode.main:
                textComponent.color = prefabManager.Col_txt_main;
                break;
            case EColorMode.secondary:
                textComponent.color = prefabManager.Col_txt_secondary;
                break;
            case EColorMode.heiglighted:
                textComponent.color = prefabManager.Col_txt_highlight;
                break;
            case EColorMode.energy:
                textComponent.color = prefabManager.Col_txt_Energy;
                break;
            // Not reached by the four declared modes; an out-of-range value leaves the colour
            // untouched.
            default :
                return;
        }
    }

    /// <summary>
    /// Copies the FindObjectsByType array into a new list in the same order.
    /// </summary>
    public static List<T> FindObjectsWithScript<T>() where T : Component
    {
        T[] found = FindObjectsByType<T>(FindObjectsSortMode.None);
        List<T> objs = new List<T>();
        foreach (var item in found)
        {
            objs.Add(item);
        }
        return objs;
    }
}
