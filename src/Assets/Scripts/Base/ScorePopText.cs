/*
 * Shows a score number and plays a short pop effect, in which the text grows and tints while a
 * glow image fades in and back out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePopText : MonoBehaviour
{
    [SerializeField] private Image glowEffect;
    [SerializeField] private Text text;

    [SerializeField] private Color glowColor;
    [SerializeField] private float animationDuration = 0.3f;

    private void Awake()
    {
        var c = Color.white;
        c.a = 0;
        glowEffect.color = c;
    }

    public void UpdateScore(int score)
    {
        text.text = score.ToString();
    }

    public void DoPopEffect()
    {
        // A ping-pong loop of 1 runs the tween forward and then back, so the text ends at its
        // normal scale after each pop.
        LeanTween.scale(text.rectTransform, Vector3.one * 1.6f, animationDuration).setLoopPingPong(1).setDelay(0.1f).setEase(LeanTweenType.easeInSine);
        text.color = Color.white;
        LeanTween.textColor(text.rectTransform, glowColor, animationDuration).setLoopPingPong(1);

        var c = Color.white;
        // The glow restarts from fully transparent so that repeated pops start from the same
        // state.
        c.a = 0;
        glowEffect.color = c;
        LeanTween.alpha(glowEffect.rectTransform, 1, animationDuration * 0.8f).setLoopPingPong(1).setDelay(0);
    }
}
