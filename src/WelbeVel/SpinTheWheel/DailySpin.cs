/*
 * Drives a spin-the-wheel screen: a button press picks the winning slot through the base class's
 * weighted choice, winds the wheel many full turns past that slot with a DOTween rotation, and on
 * completion grants the slot's reward, settles the wheel on the slot's centre, spends one spin and
 * saves. All tweens use SetUpdate(true), so they run on unscaled time and keep turning when
 * Time.timeScale is zero. OnDisable kills the tweens, restores the visuals and saves the spin
 * count, so a closed wheel reopens in its idle state.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Analytics;
using WelbeVel.Effects;
using WelbeVel.ShaderFx;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.SpinTheWheel
{
	[RequireComponent (typeof(AudioSource))]
	public class DailySpin : SpinTheWheelBase {


		[Header("Debug")]
		public bool DebugWheel = false;
		public int CurrentItem = 0;

		/// <summary>
		/// Full turns subtracted from the target angle, so the wheel turns this many times before
		/// it lands.
		/// </summary>
		public int totalSpins = 60;

		[Space]
		public float StartScale = 0.9f;

		[Space]
		public float EndScale = 1.3f;

		[Header("Settings")]
		public Ease EaseType;
		public bool UseAnimationCurve;
		public AnimationCurve SpinCurve;
		public float duration;

		public Ease ScaleEase;
		public float StartScaleDelay;
		public float EndScaleDelay;

		
	    /// <summary>
	    /// Degrees per slot: with 8 items each slice spans 45°, and an empty WheelItems gives float
	    /// infinity.
	    /// </summary>
	    public float ItemAngle
        {
            get { return 360f / WheelItems.Length; }
        }

		[Header("Objects")]
		public GameObject Wheel;
		public Image WheelImage;
		public UIButton SpinButton;
		public GameObject SpinEffect;
		public WaveFx WaveFx;


        public TextShakeEffect TextShakeEffect;

		public Text SpinCounterText;



		[Header("Audio")]
		public AudioClip StartWheelSound;
		protected AudioSource audioSource;

		[Header("Unity Events")]
		public UnityEvent SpinWheelStarted;
		public UnityEvent SpinWheelComplete;


        /// <summary>
        /// PlaySpinEffect and TweenWheelToMidPoint both write index 0, so the settle tween replaces
        /// the finished spin tween.
        /// </summary>
        protected DG.Tweening.Tween[] wheeltween = new Tween[5];


		public int spinCounter = 0;




		public BattleShip.IAP.IAPCurrencyProduct productToBuy;

		public int IAPspinBuyAmount;

		public static System.Action<DailySpin> OnSpinComplete;


        /// <summary>
        /// base.Awake loads saved state and may grant the daily free spin before the button is
        /// wired. The start angle is a whole degree from 2 to 357, because Random.Range with ints
        /// excludes the upper bound.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

			spinCounter = 0;

			if(SpinButton != null) {
				SpinButton.onClick.AddListener(SpinWheel);
			}

			audioSource = this.GetComponent<AudioSource>();
			audioSource.clip = StartWheelSound;


			if(Wheel != null) {
				Wheel.transform.localScale = Vector3.one * StartScale;
				Wheel.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(2, 358));
			} else {
				Debug.LogError("Wheel GameObject is missing");
			}

			if(SpinEffect != null) {
				SpinEffect.SetActive(false);
			}

			if(TextShakeEffect != null) {
				TextShakeEffect.gameObject.SetActive(false);
			}

			

        }

        /// <summary>
        /// The base raises OnSpinChanged and saves first; the button is usable only while at least
        /// one spin remains.
        /// </summary>
        protected override void SpinChanged()
        {
            base.SpinChanged();

			if(SpinCounterText != null){
			SpinCounterText.text = SpinCount.ToString();
			}

			if(SpinButton != null) {
				SpinButton.Interactable = (SpinCount > 0);
			}
        }

        protected virtual void OnEnable()
        {
			SpinChanged();

        }



		/// <summary>
		/// Reset kills the tweens without completing them, so a spin still in flight never reaches
		/// OnSpinWheelComplete. SpinWheelComplete is still raised, and the spin count is written.
		/// </summary>
		protected virtual void OnDisable()
		{
			Reset();

			if(SpinWheelComplete != null)
				SpinWheelComplete.Invoke();

			SaveSpin();

			AnalyticsManager.CreateEvent("DailySpin", "Spun " + spinCounter + " times in a row");
		}



        /// <summary>
        /// Clearing the pending result makes the next GetGenerateItem draw anew. _spinCount is
        /// written directly, so the UI is not refreshed until OnSpinWheelComplete calls
        /// SpinChanged.
        /// </summary>
        protected override void ItemClaimed(int item)
        {
            _spinCount -= 1;
            _generateItem = -1;

            Save(true);
        }





        public virtual void SpinWheel()
        {
			if(!this.enabled) return;

			if(Wheel == null) {
				Debug.LogWarning("Wheel GameObject is missing");
				return;
			}

			ResetAllItemEffects(); //Just make sure



			if(SpinButton != null) {
				SpinButton.Interactable = false;
			}

			if(!DebugWheel) {
				// GetGenerateItem returns a saved pending result if one exists, so a spin whose
				// reward was never claimed lands on the same slot again.
				CurrentItem = GetGenerateItem();
			}

			//Calculate random angle and give it some offset
			float wheelAngle = ItemAngle * CurrentItem + UnityEngine.Random.Range(0f, (float)ItemAngle);

			// Example: 8 slots, CurrentItem 3 and an offset of 10° give 145°; subtracting 360 × 60
			// gives -21455°, which FastBeyond360 turns through in full before stopping on the same
			// slot.
			wheelAngle -= 360 * totalSpins; // Wind the wheel

			PlaySpinEffect(wheelAngle);

			if(WaveFx != null) {
				WaveFx.Fade(1f, 100f).SetUpdate(true);
				WaveFx.FadeAlpha(1f, 5f).SetDelay(2f).SetUpdate(true);
			}

			audioSource.Play();

			if(SpinWheelStarted != null) {
				SpinWheelStarted.Invoke();
			}

			spinCounter++;
		}


		/// <summary>
		/// With 45° slices and item 3 the target is 157.5°; RotateMode.Fast reaches it by the
		/// shortest path after a one-second delay.
		/// </summary>
		protected void TweenWheelToMidPoint()
		{
			float wheelAngle = ItemAngle * CurrentItem + ItemAngle / 2;

			wheeltween[0] = Wheel.transform.DORotate(new Vector3(0f, 0f, wheelAngle), 1f, RotateMode.Fast);
			wheeltween[0].SetDelay(1f);
			wheeltween[0].SetUpdate(true);
		}


		/// <summary>
		/// The completion callback is attached here, so an override must call OnSpinWheelComplete
		/// itself.
		/// </summary>
		protected virtual void PlaySpinEffect(float wheelAngle)
		{
			if(UseAnimationCurve) {
				wheeltween[0] = Wheel.transform.DORotate(new Vector3(0f, 0f, wheelAngle), duration, RotateMode.FastBeyond360)
					.SetEase(SpinCurve)
					.OnComplete(OnSpinWheelComplete)
					.SetUpdate(true);
			} else {
				wheeltween[0] = Wheel.transform.DORotate(new Vector3(0f, 0f, wheelAngle), duration, RotateMode.FastBeyond360)
					.SetEase(EaseType)
					.OnComplete(OnSpinWheelComplete)
					.SetUpdate(true);
			}
		}

		protected virtual void OnSpinOverDriveEffect(bool active)
		{
			if(SpinEffect != null) {
				SpinEffect.SetActive(active);
			}

			if(active) {
				WaveFx.TweenScale(0.2f, 1f).SetUpdate(true);
			} else {
				if(WaveFx != null) {
					WaveFx.TweenScale(0f, 2f).SetUpdate(true);
					WaveFx.Fade(WaveFx.DefaultBackground.a, 500f).SetUpdate(true);
					WaveFx.FadeAlpha(0f, 2f).SetDelay(1f).SetUpdate(true);
				}
			}
		}

		/// <summary>
		/// The reward is granted before PopupMessage is read, because FreeSpinWheelItem sets the
		/// amount it shows only inside GetReward. SpinChanged runs after ItemClaimed, so the label
		/// and button show the count with the spin already spent.
		/// </summary>
		protected virtual void OnSpinWheelComplete()
		{
			WheelItems[CurrentItem].PlayWinningEffect();
			WheelItems[CurrentItem].GetReward();

            if (TextShakeEffect != null)
            {
				TextShakeEffect.gameObject.SetActive(true);

				TextShakeEffect.SetTextValue(WheelItems[CurrentItem].PopupMessage);
			}
				

			TweenWheelToMidPoint();

			ItemClaimed(CurrentItem);

			if(SpinWheelComplete != null) {
				SpinWheelComplete.Invoke();
			}

			Save(true);

			SpinChanged();

			if(OnSpinComplete != null)
				OnSpinComplete(this);
		}

		public void ResetAllItemEffects()
		{
			foreach(var item in WheelItems) {
				if(item != null)
				item.ResetEffect();
			}
		}



		/// <summary>
		/// base.Save(true) always writes the spin count, so doSaveSpin only decides whether it is
		/// written a second time.
		/// </summary>
		public override void Save(bool doSaveSpin = true)
		{
			base.Save(true);


			if (doSaveSpin)
				SaveSpin();
		}

		public override void Load(bool doLoadSpin = true)
		{
			base.Load(true);

			if (doLoadSpin)
				LoadSpin();
		}





		/// <summary>
		/// The rotation is left where the wheel stopped; only scale, colour, effects, audio and
		/// tweens are restored.
		/// </summary>
		protected void Reset()
		{

			if(SpinEffect != null) {
				SpinEffect.SetActive(false);
			}

			if(TextShakeEffect != null) {

				TextShakeEffect.gameObject.SetActive(false);
			}

	

			if(audioSource != null) {
				audioSource.Stop();
			}

			ResetAllItemEffects();

			Wheel.transform.localScale = Vector3.one * StartScale;
			WheelImage.color = Color.white;


			if(SpinButton != null) {
				SpinButton.Interactable = (SpinCount > 0);
			}


			if(WaveFx != null) {
				WaveFx.Reset();
			}

			for(int i = 0; i < wheeltween.Length; i++) {
				if(wheeltween[i] == null) continue;

				wheeltween[i].Kill(false);
			}
		}
	}
}
