/*
 * Marks a world object for the HUD. It owns a lazily created UI image, registers with
 * HudObjective.Instance when enabled or started, and unregisters when disabled or destroyed. Each
 * frame HudObjective drives its arrow, label side and distance text, and the chosen label side
 * decides which Text receives the distance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hud
{
    public class ObjectiveIcon : MonoBehaviour
    {
        public Image UIIconPrefab;
        protected Image _UIIcon;

        /// <summary>
        /// Extra margin for this marker only, added to HudObjective.Offset in the same reference
        /// units.
        /// </summary>
        public Vector2 ScreenOffset;

        public Text TextLeft, TextRight, TextTop, TextBottem;

        public Image Arrow;

        /// <summary>
        /// Degrees added to every rotation passed to SetArrowRotation.
        /// </summary>
        public float AngleOffset;

        /// <summary>
        /// Compared with the distance after UnitScale has been applied, not with the raw world
        /// distance.
        /// </summary>
        public float HideIconDistance = 20;
        public HideType HideIcon;

        /// <summary>
        /// The label picked by the last SetTextAlignment call; None leaves it unchanged.
        /// </summary>
        protected Text _currentText;

        /// <summary>
        /// Instantiates the prefab as a child on first access; HudObjective then reparents it under
        /// the HUD.
        /// </summary>
        public Image UIIcon
        {
            get
            {
                if (_UIIcon == null)
                    _UIIcon = Instantiate(UIIconPrefab, this.transform);
                return _UIIcon;
            }
        }

        /// <summary>
        /// Shows the label on the side opposite the edge; e.g. Right (marker on the right edge)
        /// shows TextLeft, facing the centre. None hides every label.
        /// </summary>
        public void SetTextAlignment(Alignment textAlignment)
        {
            if (TextLeft != null)
                TextLeft.gameObject.SetActive(textAlignment == Alignment.Right);

            if (TextRight != null)
                TextRight.gameObject.SetActive(textAlignment == Alignment.Left);

            if (TextTop != null)
                TextTop.gameObject.SetActive(textAlignment == Alignment.Bottem);

            if (TextBottem != null)
                TextBottem.gameObject.SetActive(textAlignment == Alignment.Top);

            switch (textAlignment)
            {
                case Alignment.Right:
                    _currentText = TextLeft;
                    break;

                case Alignment.Left:
                    _currentText = TextRight;
                    break;

                case Alignment.Bottem:
                    _currentText = TextTop;
                    break;

                case Alignment.Top:
                    _currentText = TextBottem;
                    break;
            }
        }

        public void SetArrowRotation(float angle)
        {
            if (Arrow != null)
                Arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + AngleOffset));
        }

        public void SetArrowActive(bool value)
        {
            if (Arrow != null)
                Arrow.gameObject.SetActive(value);
        }

        /// <summary>
        /// Writes the rounded distance with its unit, e.g. 12.6 and "M" give "13 M". It then hides
        /// the image or the label while the distance is at or below HideIconDistance.
        /// </summary>
        public void SetUnit(string unitType, float distance)
        {
            if (_currentText != null)
                _currentText.text = (Mathf.Round(distance)).ToString() + " " + unitType;

            switch (HideIcon)
            {
                case HideType.HideIcon:
                    UIIcon.gameObject.SetActive(distance > HideIconDistance);
                    break;

                case HideType.HideUnitText:
                    if(_currentText != null)
                        _currentText.gameObject.SetActive(distance > HideIconDistance);
                    break;
            }
        }

        /// <summary>
        /// OnEnable has already run, so this RegisterIcon call adds nothing new. Unlike OnEnable,
        /// it assumes a HudObjective exists.
        /// </summary>
        protected virtual void Start()
        {
            SetTextAlignment(Alignment.None);

            HudObjective.Instance.RegisterIcon(this);
        }

        protected virtual void OnEnable()
        {
            if (UIIcon != null)
                UIIcon.gameObject.SetActive(true);

            if (HudObjective.Instance != null)
                HudObjective.Instance.RegisterIcon(this);
        }

        protected virtual void OnDisable()
        {
            if (HudObjective.Instance != null)
                HudObjective.Instance.RemoveIcon(this);
        }

        /// <summary>
        /// Unregisters first, then destroys the image, which sits under the HUD rather than under
        /// this object.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (HudObjective.Instance != null)
                HudObjective.Instance.RemoveIcon(this);

            if (UIIcon != null)
                Destroy(UIIcon.gameObject);
        }

        protected virtual void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "Icon_Objective.png");
        }

        /// <summary>
        /// None turns off distance-based hiding. HideIcon hides the whole image, and HideUnitText
        /// hides only the label.
        /// </summary>
        public enum HideType
        {
            None, HideIcon, HideUnitText
        }
    }
}
