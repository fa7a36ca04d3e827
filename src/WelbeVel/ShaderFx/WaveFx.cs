/*
 * Drives a wave shader material from script. Plain setters write material properties, and tween
 * methods animate those setters over time with DOTween. The wave colour and alpha are kept in
 * fields and sent to the shader as one vector, colour times alpha, so changing either rewrites the
 * product. Each animated property has its own Tween field, and starting a new tween of a kind
 * kills the previous one so two never write the same property. Awake calls Reset, which kills all
 * tweens and applies the Default values.
 */
using UnityEngine;
using DG.Tweening;

namespace WelbeVel.ShaderFx
{
    public class WaveFx : MonoBehaviour
    {
        public Material WaveMaterial;
        /// <summary>
        /// Scale and alpha defaults are 0 unless set in the Inspector, so by default Reset writes a
        /// zero wave vector.
        /// </summary>
        public float DefaultScale;
        public float DefaultAlpha;
        public Vector3 DefaultWaveColor = Vector3.one;
        public Color DefaultBackground = Color.black;
        public float DefaultSpeed = 15f;

        protected Tween fadeTween;
        protected Tween backgroundTween;
        protected Tween colorTween;
        protected Tween scaleTween;
        protected Tween speedTween;
        protected Tween alphaTween;

        /// <summary>
        /// Last values given to SetColor and SetAlpha; the shader only receives their product.
        /// </summary>
        protected  Vector3 waveColor;
        protected float waveAlpha;

        public void Awake()
        {
            Reset();
        }
        public void SetAlpha(float value)
        {
            if (WaveMaterial == null) {
                return;
            }
            // Alpha is stored only when a material is assigned, unlike SetColor, which stores the
            // colour either way.
            waveAlpha = value;
            WaveMaterial.SetVector("_wave_Settings", waveColor  * value);
        }
        public void SetColor(Vector3 color)
        {
            waveColor = color;             
            if (WaveMaterial != null)
            {
                // Uses the stored alpha, so setting colour and alpha in either order ends with the
                // right product; for example, colour (1,1,1) with alpha 0.5 writes (0.5,0.5,0.5).
                WaveMaterial.SetVector("_wave_Settings", waveColor * waveAlpha);
            }
        }
        public void SetBackgroundColor(Color color)
        {
            if (WaveMaterial != null)
            {
                WaveMaterial.SetColor("_Color", color);
            }
        }
        public void SetScale(float value)
        {
            if (WaveMaterial != null)
            {
                WaveMaterial.SetFloat("_scale", value);
            }
        }
        public void SetSpeed(float value)
        {
            if (WaveMaterial != null)
            {
                WaveMaterial.SetFloat("_timeSpeed", value);
            }
        }
        public Tween TweenBackground(Color from, Color to, float duration)
        {
            if(backgroundTween != null)
            {
                backgroundTween.Kill();
            }
            // The tween runs a 0-to-1 factor and lerps between the two colours, rather than
            // tweening a colour value directly.
            backgroundTween = DOVirtual.Float(0f,1f,duration,
                (float fade)=>
                {
                    Color result = Color.Lerp(from,to,fade);
                    SetBackgroundColor(result);
                });
            return backgroundTween;
        }
        public Tween Fade(float to, float duration)
        {
            if (fadeTween != null)
            {
                fadeTween.Kill();
            }
            fadeTween = DOVirtual.Float(0f, 1f, duration,
                        (float fade) =>
                        {
                            if (WaveMaterial != null)
                            {
                                // Each update reads the current colour and moves its alpha toward
                                // the target by the factor, so alpha equals the target at factor 1
                                // whatever it started at.
                                Color color = WaveMaterial.GetColor("_Color");
                                Color newColor = color;
                                newColor.a = to;
                                WaveMaterial.SetColor("_Color",Color.Lerp(color, newColor, fade));
                            }
                        });
            // The tween kills itself when it completes.
            fadeTween.OnComplete(()=>{fadeTween.Kill(); });
            return fadeTween;
        }        
        public Tween TweenColor(Vector3 from, Vector3 to, float duration)
        {
            if (colorTween != null)
            {
                colorTween.Kill();
            }
            colorTween = DOVirtual.Float(0f, 1f, duration,
                        (float fade) =>
                        {
                            Vector3 result = Vector3.Lerp(from, to, fade);
                            SetColor(result);                            
                        });
            return colorTween;
        }        
        public Tween TweenScale(float to, float duration)
        {
            if (scaleTween != null)
            {
                scaleTween.Kill();
            }
            // Starts from the material's current scale, or from 0 when no material is assigned.
            float start = 0f;
            if (WaveMaterial != null)
            {
                start = WaveMaterial.GetFloat("_scale");
            }
            scaleTween = DOVirtual.Float(start,to, duration,
                        (float fade) =>
                        {
                            SetScale(fade);
                        });
            return scaleTween;
        }
        public Tween TweenScale(float from, float to, float duration)
        {
            if (scaleTween != null)
            {
                scaleTween.Kill();
            }
            scaleTween = DOVirtual.Float(from, to, duration,
                        (float fade) =>
                        {
                            SetScale(fade);
                        });
            return scaleTween;
        }
        public Tween TweenSpeed(float from, float to, float duration)
        {
            if (speedTween != null)
            {
                speedTween.Kill();
            }
            speedTween = DOVirtual.Float(from, to, duration,
                        (float fade) =>
                        {
                            SetSpeed(fade);
                        });
            return speedTween;
        }        
        public Tween FadeAlpha(float to, float duration)
        {
            if (alphaTween != null)
            {
                alphaTween.Kill();
            }
            // Starts from the last stored alpha, so a fade continues from wherever a previous
            // alpha tween stopped.
            alphaTween = DOVirtual.Float(waveAlpha, to, duration,
                        (float fade) =>
                        {
                            SetAlpha(fade);
                        });
            return alphaTween;
        }
        public Tween TweenAlpha(float from, float to, float duration)
        {
            if (alphaTween != null)
            {
                alphaTween.Kill();
            }
            alphaTween = DOVirtual.Float(from, to, duration,
                        (float fade) =>
                        {
                            SetAlpha(fade);
                        });
            return alphaTween;
        }

        /// <summary>
        /// Killing first stops running tweens from overwriting the defaults on their next update;
        /// SetAlpha comes last, so the wave vector ends as DefaultWaveColor times DefaultAlpha.
        /// </summary>
        public void Reset()
        {
            if (fadeTween != null)
            {
                fadeTween.Kill();
            }
            if (backgroundTween != null)
            {
                backgroundTween.Kill();
            }
            if (colorTween != null)
            {
                colorTween.Kill();
            }
            if (scaleTween != null)
            {
                scaleTween.Kill();
            }
            if (speedTween != null)
            {
                speedTween.Kill();
            }
            if (alphaTween != null)
            {
                alphaTween.Kill();
            }
            SetColor(DefaultWaveColor);
            SetBackgroundColor(DefaultBackground);
            SetScale(DefaultScale);
            SetSpeed(DefaultSpeed);
            SetAlpha(DefaultAlpha);
        }
    }
}
