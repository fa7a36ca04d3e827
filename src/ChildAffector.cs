/*
 * Runs a staggered intro animation on the Images of this object's direct children. Awake gives
 * every child the StartingColor and, when PlayOnAwake is set, Play waits Delay seconds and then
 * runs Animate. Animate scales each child from ScaleFrom up to 1, flashes it to FlashToColor and
 * then fades it to EndColor. All timing uses unscaled time, so the animation also runs while
 * Time.timeScale is 0.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class ChildAffector : MonoBehaviour
{
    public bool PlayOnAwake;
    public float Delay;
    public float ChildDelay = 1f;
    public float EndDelay   = 1f;
    public float ScaleFrom = 1f;
    public float FlashToDuration = 1f;
    public float ToEndDuration = 1f;
    public Color StartingColor;
    public Color FlashToColor;
    public Color EndColor;
    private Image[] images;

    private void Awake()
    {
        Init();

        if (PlayOnAwake)
        {
            Play();
        }
    }

    private void Init()
    {
        images = new Image[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            // Each direct child must carry an Image, because its color is set right away.
            images[i] = transform.GetChild(i).GetComponent<Image>();
            images[i].color = StartingColor;
        }
    }

    private void SetInitColors()
    {
        for (int i = 0; i < images.Length; i++)
        {
            images[i].color = StartingColor;
        }
    }

    private void Play()
    {
        SetInitColors();
        // The third argument makes the delay ignore time scale.
        DOVirtual.DelayedCall(Delay, Animate, true);
    }

    private void Animate()
    {
        for (int i = 0; i < images.Length; i++)
        {
            // The cast assumes UI children with RectTransforms.
            RectTransform rt = images[i].transform as RectTransform;

            //from
            rt.localScale = new Vector3(ScaleFrom, ScaleFrom, 1f);

            //to
            rt.DOScale(1f, FlashToDuration).SetDelay(i * ChildDelay).SetEase(Ease.Linear).SetUpdate(true);
            images[i].DOColor(FlashToColor, FlashToDuration).SetDelay(i * ChildDelay).SetUpdate(true);
            // The end tween is delayed by FlashToDuration plus EndDelay times i. With the
            // defaults, child 2 scales and flashes from 2s and starts fading to EndColor at 1 + 2
            // = 3s, just as its flash finishes.
            images[i].DOColor(EndColor, ToEndDuration).SetDelay(FlashToDuration + (EndDelay * i)).SetUpdate(true);
        }
    }

    private void Update()
    {
        
    }
}
