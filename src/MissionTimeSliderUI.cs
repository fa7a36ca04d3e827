/*
 * Shows a countdown bar and a "description - Ns" label for a timed objective.
 * SetObjectiveTimeLimit, raised through EventManager, stores the limit and back-dates startTime so
 * that a timer already partly spent resumes at the right fill. Update then recomputes the time
 * left each frame, sets the fill to the remaining fraction, and hides everything once time runs
 * out or the hide event arrives. SetActive switches the slider, label and background image
 * together.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MissionTimeSliderUI : MonoBehaviour
{
    public Text ObjectiveDescriptionText;
    public Image TimeSlider;

    private Image sliderBack;
    
    private float timeLimit;
    private string objectiveDescription;
    private float startTime;
    private bool active;

    private StringBuilder objectiveStringBuilder;

    private void OnEnable()
    {
        // Removing before adding prevents double registration when the object is re-enabled, since
        // only OnDestroy otherwise unsubscribes.
        EventManager.OnSetObjectiveTimeLimit -= SetObjectiveTimeLimit;
        EventManager.OnHideObjectiveTimeLimit -= OnHideObjectiveTimeLmit;
        EventManager.OnSetObjectiveTimeLimit += SetObjectiveTimeLimit;
        EventManager.OnHideObjectiveTimeLimit += OnHideObjectiveTimeLmit;
    }

    private void OnDestroy()
    {
        EventManager.OnSetObjectiveTimeLimit -= SetObjectiveTimeLimit;
        EventManager.OnHideObjectiveTimeLimit -= OnHideObjectiveTimeLmit;
    }

    private void Awake()
    {
        // The background is this object's own Image; SetActive also needs TimeSlider and
        // ObjectiveDescriptionText assigned, or Awake throws.
        sliderBack = GetComponent<Image>();
        SetActive(false);
    }

    private void Update()
    {
        if (active && TimeSlider != null)
        {
            float timeLeft = timeLimit - (Time.time - startTime);
            // Example: limit 60 with 45 s left gives fill 0.75; the clamp holds it at 0 once time
            // is up.
            TimeSlider.fillAmount = Mathf.Clamp01((float)timeLeft / (float)timeLimit);

            objectiveStringBuilder = new StringBuilder(objectiveDescription, 30);
            objectiveStringBuilder.Append(" - ");
            // The int cast truncates, so 4.7 s shows "4s".
            objectiveStringBuilder.Append((int)timeLeft);
            objectiveStringBuilder.Append("s");
            ObjectiveDescriptionText.text = objectiveStringBuilder.ToString();

            if (timeLeft <= 0f)
                SetActive(false);
        }
    }

    void SetObjectiveTimeLimit(float _timeLimit, float _remainingTime, string _objectiveDescription)
    {
        timeLimit = _timeLimit;
        objectiveDescription = _objectiveDescription;
        // Example: limit 60 and remaining 45 put startTime 15 s in the past, so the first Update
        // computes 45 s left.
        startTime = Time.time - (_timeLimit - _remainingTime);
        SetActive(true);
    }

    void OnHideObjectiveTimeLmit()
    {
        SetActive(false);
    }

    void SetActive(bool value)
    {
        active = value;
        TimeSlider.enabled = value;
        ObjectiveDescriptionText.enabled = value;
        sliderBack.enabled = value;
    }
}
