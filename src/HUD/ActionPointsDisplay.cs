using UnityEngine;
using UnityEngine.UI;

namespace Pankapu.HUD
{
    /// <summary>
    /// Represents an action points display.
    /// </summary>
    [ExecuteInEditMode]
    public class ActionPointsDisplay : MonoBehaviour
    {
        /// <summary>
        /// Position of the left side of the block.
        /// </summary>
        public float LeftOffset = 50.0f;
        /// <summary>
        /// Position of the right side of the block.
        /// </summary>
        public float RightOffset = 39.0f;
        /// <summary>
        /// Delimiter.
        /// </summary>
        public GameObject[] Delimiters;
        /// <summary>
        /// The border.
        /// </summary>
        public RectTransform Border;
        /// <summary>
        /// The bar.
        /// </summary>
        public Image Bar;
        /// <summary>
        /// The maximun width.
        /// </summary>
        public float MaxWidth = 2848.0f;
        /// <summary>
        /// Maximum action points.
        /// </summary>
        public int MaxActionPoints = 1200;
        /// <summary>
        /// The total action points.
        /// </summary>
        public int TotalActionPoints = 100;
        /// <summary>
        /// The current action points.
        /// </summary>
        public int CurrentActionPoints;
        /// <summary>
        /// The charge.
        /// </summary>
        public int Charge;
        /// <summary>
        /// The bar's material.
        /// </summary>
        Material m_barMaterial;
        /// <summary>
        /// The charge multiplier speed.
        /// </summary>
        public float ChargeMultiplierSpeed = 1.0f;
        /// <summary>
        /// The charge multiplier progress.
        /// </summary>
        float m_chargeMultiplierProgress;
        
        #region MonoBehaviour Methods
        /// <summary>
        /// Awake
        /// </summary>
        void Awake()
        {
            // Image.material is the shared material asset, so the bar gets its own copy, which is
            // the one the shader parameters below are written to.
            this.m_barMaterial = this.Bar.material = new Material(this.Bar.material);
        }

        /// <summary>
        /// OnEnable
        /// </summary>
        void OnEnable()
        {
            EventDispatcher.Singleton.addEventHandler(EEventType.ActionPointsChange, EventDispatcher.EPriority.Display, this.OnActionPointsChangeEventHandler);
        }
        /// <summary>
        /// OnDisable
        /// </summary>
        void OnDisable()
        {
            EventDispatcher.Singleton.removeEventHandler(EEventType.ActionPointsChange, EventDispatcher.EPriority.Display, this.OnActionPointsChangeEventHandler);
        }

        /// <summary>
        /// Start
        /// </summary>
        void Start()
        {
            this.UpdateActionPoints(UnitySingleton<GameManager>.Singleton.Player.ActionPointsFeature.Value, UnitySingleton<GameManager>.Singleton.Player.ActionPointsFeature.MaxValue);
        }
        /// <summary>
        /// OnDestroy
        /// </summary>
        void OnDestroy() 
        {
            EventDispatcher.Singleton.removeEventHandler(EEventType.ActionPointsChange, EventDispatcher.EPriority.Display, this.OnActionPointsChangeEventHandler);
        }

        /// <summary>
        /// Update
        /// </summary>
        void Update()
        {
            this.UpdateCharge();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Updates the charge.
        /// </summary>
        void UpdateCharge()
        {
            // Charge is normalised against MaxActionPoints, e.g. 300 of 1200 gives 0.25.
            this.m_barMaterial.SetFloat("_Charge", (float)this.Charge / (float)this.MaxActionPoints);

            // The pulse keeps its last value when Charge returns to 0, since the multiplier is not
            // reset here.
            if (this.Charge != 0)
            {
                this.m_chargeMultiplierProgress += Time.deltaTime * this.ChargeMultiplierSpeed;
                // Abs of Sin gives a pulse in 0..1 that repeats every pi units of progress.
                this.m_barMaterial.SetFloat("_ChargeMultiplier", Mathf.Abs(Mathf.Sin(m_chargeMultiplierProgress)));
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Called when ActionPoints change.
        /// </summary>
        /// <param name="args">The event.</param>
        void OnActionPointsChangeEventHandler(PankapuEventArgs args)
        {
            ActionPointsChangeEvent actionPointsEvent = args.Event as ActionPointsChangeEvent;

            if (actionPointsEvent.Target == UnitySingleton<GameManager>.Singleton.Player)
            {
                switch (args.Priority)
                {
                    case EventDispatcher.EPriority.Display:
                        this.UpdateActionPoints(UnitySingleton<GameManager>.Singleton.Player.ActionPointsFeature.Value, UnitySingleton<GameManager>.Singleton.Player.ActionPointsFeature.MaxValue);
                        break;
                }
            }
        }

        /// <summary>
        /// Called when action point change.
        /// </summary>
        /// <param name="currentActionPoints">The current action points.</param>
        /// <param name="totalActionPoints">The total action points.</param>
        void UpdateActionPoints(int currentActionPoints, int totalActionPoints)
        {
            // Value is the share of the full bar that the current maximum occupies, e.g. 600 of
            // 1200 gives 0.5.
            float value = (float)totalActionPoints / (float)this.MaxActionPoints;
            this.m_barMaterial.SetFloat("_Fill", (float)currentActionPoints / (float)this.MaxActionPoints);
            this.m_barMaterial.SetFloat("_Width", value);

            Vector2 borderSize = Border.sizeDelta;
            // The offsets are always kept and only the middle part scales: with defaults and value
            // 0.5, 89 + 0.5 * 2759 = 1468.5.
            borderSize.x = this.LeftOffset + this.RightOffset + value * (this.MaxWidth - (this.LeftOffset + this.RightOffset));
            this.Border.sizeDelta = borderSize;

            // Shows delimiters below floor(value * count) - 1; with 12 delimiters and value 0.5,
            // index 5 shows delimiters 0 to 4.
            int index = Mathf.FloorToInt(value * this.Delimiters.Length) - 1;

            for (int i = 0; i < this.Delimiters.Length; i++)
            {
                this.Delimiters[i].SetActive(i < index);
            }
        }
        #endregion
    }
}
