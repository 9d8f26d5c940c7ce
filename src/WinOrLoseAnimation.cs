/*
 * Flashes the image in the win or lose colour and fades its alpha from 1 to 0 over duration, then
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinOrLoseAnimation : MonoBehaviour
{
    [SerializeField] private Image img;
    [SerializeField] private Color col_Win;
    [SerializeField] private Color col_Lose;

    [SerializeField] private float duration;
    
    private Tweany.TweanerG<float> tweaner;

    private Color currentColor;

    private void Start()
    {
        tweaner = new Tweany.TweanerG<float>(0, OnValueChange);
    }

    /// <summary>
    /// Relies on Start having already created the tweener.
    /// </summary>
    public void ActivateAnimation(bool win)
    {
        img.gameObject.SetActive(true);

        // Kept in a field so OnValueChange only changes alpha and keeps the chosen win or lose
        // tint.
        currentColor = win? col_Win : col_Lose;
        img.color = currentColor;

        tweaner.Ease(1, 0, TweanyTyp.EaseInQuad, duration, () =>
        {
            img.gameObject.SetActive(false);
        });
    }

    private void OnValueChange(float t)
    {
        currentColor.a = t;
        img.color = currentColor;
    }
}
