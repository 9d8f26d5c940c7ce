/*
 * Fades a mesh's material color and alpha to show hover and selection states. Two float tweens run
 * between 0 and 1. One drives alpha from 0 up to alphaWhenHoveredOrSelected, and the other blends
 * from the hover color to the selected color. Each change rewrites the material color from both
 * current values. Init must run before Hover or Select, and later calls to Init return at once.
 */
using static Tweany;
using UnityEngine;

public class Energy_Hovered_Handler : MonoBehaviour
{
    [SerializeField] Color col_Hovered;
    [SerializeField] Color col_Selected;
    [SerializeField] float alphaWhenHoveredOrSelected = 0.2f;


    bool wasInited = false;


    /// <summary>
    /// Both flags start true so that the Hover(false) and Select(false) calls in Init get past
    /// their early-return check and ease to the hidden state.
    /// </summary>
    bool isHoverd = true;
    bool isSelected = true;

    Material material;
    Color currentColor = Color.black;

    float currentAlpha;

    TweanerG<float> tweanerAlpha;
    TweanerG<float> tweanerColor;

    public void Init()
    {
        if (wasInited)
            return;
        wasInited = true;
        material = GetComponent<MeshRenderer>().material;
        if (material == null)
            throw new System.Exception("GetComponent nicht ervolgreich");

        tweanerAlpha = new TweanerG<float>(0, OnChangeAlpha);
        tweanerColor = new TweanerG<float>(0, OnChangeColor);

        Hover(false);
        Select(false);
    }


    void OnChangeColor(float t)
    {
        currentColor = Color.Lerp(col_Hovered, col_Selected, t);
        SetColor();
    }

    void OnChangeAlpha(float t)
    {
        currentAlpha = Mathf.Lerp(0, alphaWhenHoveredOrSelected, t);
        SetColor();
    }

    void SetColor()
    {
        // Alpha is kept in its own field because the Lerp in OnChangeColor would otherwise
        // overwrite it with the alpha of the two colors.
        currentColor.a = currentAlpha;
        material.color = currentColor;
    }

    public void Hover(bool enter)
    {
        if (isHoverd == enter) return;
        isHoverd = enter;

        float outAlpha;
        float outColorT;

        if (enter)
        {
            outAlpha = 1;
            outColorT = isSelected ? 1 : 0;
        }
        else
        {
            // Leaving hover keeps the full, selected look if the object is still selected;
            // otherwise it fades out.
            outAlpha = isSelected ? 1 : 0;
            outColorT = isSelected ? 1 : 0;
        }
        tweanerAlpha.Ease(null, outAlpha, TweanyTyp.Linear, 0.2f);
        tweanerColor.Ease(null, outColorT, TweanyTyp.Linear, 0.2f);
    }
    public void Select(bool enter)
    {
        if (isSelected == enter) return;
        isSelected = enter;

        float outAlpha;
        float outColorT;

        if (enter)
        {
            outAlpha = 1;
            outColorT = 1;
        }
        else
        {
            // Deselecting while still hovered keeps alpha at full and returns to the hover color.
            outAlpha = isHoverd ? 1 : 0;
            outColorT = 0;
        }
        tweanerAlpha.Ease(null, outAlpha, TweanyTyp.Linear, 0.2f);
        tweanerColor.Ease(null, outColorT, TweanyTyp.Linear, 0.2f);
    }
}
