/*
 * Drives the game's orthographic camera. Each UpdatePosition call tracks the target's direction,
 * computes a view target for the chosen ECameraType, clamps it to the limit objects and eases the
 * camera and its zoom toward it. UpdateAspectRatio, run in Awake, letterboxes or pillarboxes the
 * viewport to 16:9. Event handlers snap the camera to the player on spawn start, enable following
 * on spawn end and toggle blur and tonemapping around dialogs, and the camera registers itself in
 * the GameManager's camera list.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityStandardAssets.ImageEffects;

namespace Pankapu
{
  [RequireComponent(typeof(BlurOptimized), typeof(Tonemapping))]
  public class GameCamera : GameElement
  {
    public enum ECameraType
    {
      Fixed,
      Centered,
      Forward,
      Box,
    };

    public Camera           Camera;

    public ECameraType      CameraType       = ECameraType.Centered;
    public GameObject       LeftLimit;
    public GameObject       RightLimit;
    public GameObject       TopLimit;
    public GameObject       BottomLimit;
    public bool             LimitsEnabled      = true;
    public GameObject       Target;
    public float            TargetYOffset      = 1.2f;
    public float            TargetXOffset;
    public float            TargetW            = 1;
    public float            TargetH            = 2.5f;
    public float            CameraSpeed        = 8;
    public Vector2          FixedPosition      = Vector2.zero;
    public float            BoxWidth           = 3;
    public float            BoxHeight          = 6.1f;
    
    /// <summary>
    /// Direction of the target's last horizontal move and how long it has kept that direction; the
    /// timer ramps the horizontal speed in Box mode.
    /// </summary>
    bool          m_goingRight;
    float         m_goingInTheSameDirectionTimer;

    /// <summary>
    /// Tracking box for Box mode, stored as its left x and top y; the box spans BoxWidth to the
    /// right and BoxHeight downward.
    /// </summary>
    protected Vector2       m_boxPosition         = new Vector2();
    /// <summary>
    /// View targets of the previous and current UpdatePosition; Box mode holds the previous one
    /// while the target stays inside the box.
    /// </summary>
    protected Vector3       m_previousViewPosition  = new Vector3();
    protected Vector3       m_viewTargetPosition    = new Vector3();

    /// <summary>
    /// Last seen target and its position, compared each frame to detect movement and replaced
    /// whenever Target changes.
    /// </summary>
    GameObject              m_target;
    Vector3                 m_targetLastPosition;
    /// <summary>
    /// Whether the target is pushing a box border, plus the facing latched at first contact, so the
    /// lead direction doesn't flip while it keeps pushing.
    /// </summary>
    bool                    m_alreadyTouchedBox;
    bool                    m_lookingAtRightWhenTouchedBox;

    public bool             DebugBox;

    protected bool          m_hasLookedDown = false;
    protected float         m_lookDownTimer = 0;
    protected bool          m_lookDownTimerEnabled = false;
    /// <summary>
    /// Orthographic size captured after the aspect fix; the zoomed size is this value divided by
    /// Zoom.
    /// </summary>
    protected float         m_initialOrthographicSize = 0;

    public float            Zoom = 0;

    protected bool               m_boxPositionInitialized = false;
    protected BlurOptimized      m_blur;
    protected Tonemapping        m_tonemapping;
    protected Texture2D          m_debugBoxTexture;

    private bool                 m_applicationIsQuitting;

    public bool PositionCinematicControl { get; set; }
    public bool ZoomCinematicControl { get; set; }
    public bool IsEnabled { get; protected set; }
    public bool LookDown { get; set; }

    public bool LookDownTimerEnabled 
    {
      get
      {
        return m_lookDownTimerEnabled;
      }

      set
      {
        // Resets the look-down countdown only when the flag actually changes, so setting true
        // again does not restart it.
        if (m_lookDownTimerEnabled != value)
        {
          m_lookDownTimer = 0;
        }

        m_lookDownTimerEnabled = value;
      }
    }

    public override Vector3 Position
    {
      get
      {
        return base.Position;
      }

      set
      {
        base.Position = DisplayHelper.PixelPerfectRound(value);
      }
    }

    protected override void Awake()
    {
      base.Awake();

      m_blur = GetComponent<BlurOptimized>();
      m_tonemapping = GetComponent<Tonemapping>();

      // Runs before the orthographic size is recorded, because UpdateAspectRatio can change it.
      this.UpdateAspectRatio();

      m_initialOrthographicSize = Camera.main.orthographicSize;

      Zoom = 1;

      EventDispatcher.Singleton.addEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Display, this.OnSpawnStartEventHandler);
      EventDispatcher.Singleton.addEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Display, this.OnSpawnEndEventHandler);
      EventDispatcher.Singleton.addEventHandler(EEventType.DialogOpen,  EventDispatcher.EPriority.Display, this.OnDialogOpenEventHandler);
      EventDispatcher.Singleton.addEventHandler(EEventType.DialogClosed, EventDispatcher.EPriority.Display, this.OnDialogClosedEventHandler);
    }

    protected override void Start()
    {
      base.Start();
      
      UnitySingleton<GameManager>.Singleton.Cameras.Add(this);

      Invoke("LaunchLevelStartAction", 0.5f);
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // The flag set in OnApplicationQuit keeps teardown at quit from touching the GameManager
      // camera list.
      if (!m_applicationIsQuitting)
      {
        UnitySingleton<GameManager>.Singleton.Cameras.Remove(this);
      }

      EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnStart, EventDispatcher.EPriority.Display, this.OnSpawnStartEventHandler);
      EventDispatcher.Singleton.removeEventHandler(EEventType.SpawnEnd, EventDispatcher.EPriority.Display, this.OnSpawnEndEventHandler);
      EventDispatcher.Singleton.removeEventHandler(EEventType.DialogOpen,  EventDispatcher.EPriority.Display, this.OnDialogOpenEventHandler);
      EventDispatcher.Singleton.removeEventHandler(EEventType.DialogClosed, EventDispatcher.EPriority.Display, this.OnDialogClosedEventHandler);
    }

    void OnApplicationQuit()
    {
      m_applicationIsQuitting = true;
    }

    public void UpdateAspectRatio()
    {
      var originalRatio = 16.0f / 9.0f;
      var screenRatio = (float)Screen.width / (float)Screen.height;
      var ratio = screenRatio / originalRatio;

      // This is a trick for when the camera has to be dezoomed (for smaller screen), so the maximum amount of pixels are being shown.
      var nbUnitsDisplayed = Mathf.FloorToInt(Screen.height / (2f * Camera.orthographicSize));
      // The division gives pixels per world unit, and flooring then recomputing makes it a whole
      // number: a height of 1000 and a size of 5.4 give 92.6, floored to 92, so the size grows to
      // 1000/184 ≈ 5.43.
      Camera.orthographicSize = Screen.height / (2f * nbUnitsDisplayed);

      // A ratio under 1 means a screen narrower than 16:9, so the viewport keeps full width and a
      // centered band of height: 1024x768 gives ratio 0.75, a height of 576 pixels and rect.y
      // 0.125.
      if (ratio < 1)
      {
        Rect rect = Camera.rect;

        float nheight = Mathf.Round(Screen.height * ratio);
        ratio = nheight / Screen.height;

        rect.width = 1f;
        rect.height = ratio;
        rect.x = 0;
        rect.y = (1f - ratio) / 2f;

        Camera.rect = rect;
      }
      else
      {
        // Otherwise the viewport keeps full height and is narrowed and centered: 2560x1080 gives
        // ratio 1.33, a width of 1920 pixels (0.75) and rect.x 0.125. Both branches round to whole
        // pixels before converting back to a fraction.
        float w = 1f / ratio;

        float nwidth = Mathf.Round(Screen.width * w);
        w = nwidth / Screen.width;

        Rect rect = Camera.rect;
        rect.width = w;
        rect.height = 1f;
        rect.x = (1f - w) / 2;
        rect.y = 0;

        Camera.rect = rect;
      }
    }

    public void UpdatePosition()
    {
      // Does nothing until the spawn-end handler sets IsEnabled.
      if (this.IsEnabled)
      {
        // On a target change the last position is reset to the new target, so the switch is not
        // read as movement.
        if (this.Target != m_target)
        {
          m_target = this.Target;
          m_targetLastPosition = m_target ? m_target.transform.position : Vector3.zero;
        }

        if (m_target)
        {
          // A move under 0.01 units in a frame counts as standing still and resets the direction
          // timer.
          if (Mathf.Abs(this.Target.transform.position.x - m_targetLastPosition.x) > 0.01f)
          {
            var goingRight = this.Target.transform.position.x > m_targetLastPosition.x;

            if (goingRight != m_goingRight)
            {
              m_goingRight = goingRight;
              m_goingInTheSameDirectionTimer = 0;
            }
            else
            {
              m_goingInTheSameDirectionTimer += Time.deltaTime;
            }
          }
          else
          {
            m_goingInTheSameDirectionTimer = 0;
          }

          m_targetLastPosition = this.Target.transform.position;
        }
        else
        {
          m_goingInTheSameDirectionTimer = 0;
        }

        // update look down state
        if (this.LookDownTimerEnabled)
        {
          // LookDown turns on once the timer has been enabled for more than one second. It is
          // forced off whenever the timer is disabled, which also overrides any value set through
          // the LookDown setter.
          m_lookDownTimer += Time.deltaTime;

          if (m_lookDownTimer > 1)
          {
            this.LookDown = true;
          }
        }
        else
        {
          this.LookDown = false;
        }

        // update camera
        m_previousViewPosition = m_viewTargetPosition;
        // m_previousViewPosition now holds last frame's view target, which Box mode reads; with no
        // Target the view is computed around the world origin.
        m_viewTargetPosition = ComputeViewTargetPosition(this.Target != null ? this.Target.transform.position : Vector3.zero);

        var pos = Position;

        // Under cinematic control the camera jumps straight to the view target instead of easing.
        if (PositionCinematicControl)
        {
          pos.x = m_viewTargetPosition.x;
          pos.y = m_viewTargetPosition.y;
        }
        else
        {
          var speed = CameraSpeed;

          // accelerate camera when moving forward in box mode
          if (this.CameraType == ECameraType.Box)
          {
            // The factor is (timer - 0.25) clamped to 0.25..1; at CameraSpeed 8, a timer of 0
            // gives 2, 0.75 gives 4 and 1.25 or more gives 8. Only x uses it, and y always eases
            // at CameraSpeed.
            speed = Mathf.Max(0.25f, Mathf.Min(1.0f, (m_goingInTheSameDirectionTimer - 0.25f) / 1.0f)) * CameraSpeed;
          }

          // Lerp by deltaTime*speed moves a fraction of the remaining gap each frame, e.g. 8/60 ≈
          // 0.13 at 60 fps, so the camera slows as it closes in; a factor above 1 clamps to a
          // snap.
          pos.x = Mathf.Lerp(Position.x, m_viewTargetPosition.x, Time.deltaTime * speed);
          pos.y = Mathf.Lerp(Position.y, m_viewTargetPosition.y, Time.deltaTime * CameraSpeed);
        }

        Position = pos;

        if (this.ZoomCinematicControl)
        {
          // Zoom 2 halves the initial orthographic size, so a higher Zoom shows less of the level;
          // without cinematic control the size eases toward it at rate 2.5.
          Camera.main.orthographicSize = this.m_initialOrthographicSize / this.Zoom;
        }
        else
        {
          Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, this.m_initialOrthographicSize / this.Zoom, Time.deltaTime * 2.5f);
        }
      }
    }

    void LaunchLevelStartAction()
    {
      var levelStart = new LevelStartAction();
      levelStart.Start();
    }

    /// <summary>
    /// Computes where the camera should look for a target position, reading and updating the
    /// current mode's tracking state, then clamps the result to the limit objects; z stays at the
    /// camera's current depth.
    /// </summary>
    public Vector3 ComputeViewTargetPosition(Vector3 targetPosition)
    {
      var viewPosition = new Vector3(0, 0, Position.z);

      switch (this.CameraType)
      {
      case ECameraType.Fixed:

        // Non-box modes clear the box flag, so switching to Box later reseeds the box around the
        // target.
        m_boxPositionInitialized = false;

        viewPosition.x = this.FixedPosition.x;
        viewPosition.y = this.FixedPosition.y;

        break;

      case ECameraType.Centered:

        m_boxPositionInitialized = false;

        viewPosition.x = targetPosition.x + TargetXOffset;

        // Looking down lowers the view by orthographicSize, which is half the visible height.
        if (this.LookDown)
        {
          m_hasLookedDown = true;
          viewPosition.y = targetPosition.y + TargetYOffset - Camera.main.orthographicSize;
        }
        else
        {
          m_hasLookedDown = false;
          viewPosition.y = targetPosition.y + TargetYOffset;
        }

        break;

      case ECameraType.Forward:

        m_boxPositionInitialized = false;

        var screenHeight = Camera.main.orthographicSize * 2;
        var screenWidth = screenHeight * Camera.main.aspect;
        var boxForwardOffset = screenWidth / 10;

        // Leads a tenth of the screen width in the facing direction, taken from the sign of the
        // target's scale (to the right without a target).
        viewPosition.x = targetPosition.x + TargetXOffset + (this.Target == null || this.Target.transform.lossyScale.x > 0 ? boxForwardOffset : -boxForwardOffset);

        if (this.LookDown)
        {
          m_hasLookedDown = true;
          viewPosition.y = targetPosition.y + TargetYOffset - Camera.main.orthographicSize;
        }
        else
        {
          m_hasLookedDown = false;
          viewPosition.y = targetPosition.y + TargetYOffset;
        }

        break;

      case ECameraType.Box:

        // The first Box frame centers the box horizontally on the target and puts its bottom at
        // the bottom of the target rect. For example, a target at (0,0) with default sizes gives
        // box x -1.5, top y 6.05 and view y 3.0, the box center. LookDown is not applied on this
        // frame.
        if (!m_boxPositionInitialized)
        {
          m_boxPositionInitialized = true;

          m_boxPosition.x = targetPosition.x + TargetXOffset - BoxWidth / 2;
          m_boxPosition.y = targetPosition.y + TargetYOffset - TargetH / 2 + BoxHeight;

          viewPosition.x = targetPosition.x + TargetXOffset;
          viewPosition.y = m_boxPosition.y - BoxHeight / 2;
        }
        else
        {
          screenHeight = Camera.main.orthographicSize * 2;
          screenWidth = screenHeight * Camera.main.aspect;
          boxForwardOffset = screenWidth / 10;

          // x axis
          // target touch left border
          if (targetPosition.x + TargetXOffset - TargetW / 2 < m_boxPosition.x)
          {
            // The facing is latched on first contact with either side. While the target keeps
            // pushing, the view leads a tenth of the screen width that way, and the box edge is
            // dragged to the edge of the target rect.
            if (!m_alreadyTouchedBox)
            {
              m_lookingAtRightWhenTouchedBox = m_target == null || m_target.transform.lossyScale.x > 0;
              m_alreadyTouchedBox = true;
            }

            viewPosition.x = targetPosition.x + TargetXOffset + (m_lookingAtRightWhenTouchedBox ? boxForwardOffset : -boxForwardOffset);
            m_boxPosition.x = targetPosition.x + TargetXOffset - TargetW / 2;
          }
          // target touch right border
          else if (targetPosition.x + TargetXOffset + TargetW / 2 > m_boxPosition.x + BoxWidth)
          {
            if (!m_alreadyTouchedBox)
            {
              m_lookingAtRightWhenTouchedBox = m_target == null || m_target.transform.lossyScale.x > 0;
              m_alreadyTouchedBox = true;
            }

            viewPosition.x = targetPosition.x + TargetXOffset + (m_lookingAtRightWhenTouchedBox ? boxForwardOffset : -boxForwardOffset);
            m_boxPosition.x = targetPosition.x + TargetXOffset + TargetW / 2 - BoxWidth;
          }
          else
          {
            // While the target is inside the box horizontally, the view holds its previous x and
            // the latch is cleared.
            m_alreadyTouchedBox = false;
            viewPosition.x = m_previousViewPosition.x;
          }

          // y axis
          // target touch top border
          if (targetPosition.y + TargetYOffset + TargetH / 2 > m_boxPosition.y)
          {
            // Vertically the box edge follows the top or bottom edge of the target rect and the
            // view moves to the box center; otherwise y holds.
            m_boxPosition.y = targetPosition.y + TargetYOffset + TargetH / 2;
            viewPosition.y = m_boxPosition.y - BoxHeight / 2;
          }
          // target touch bottom border
          else if (targetPosition.y + TargetYOffset - TargetH / 2 < m_boxPosition.y - BoxHeight)
          {
            m_boxPosition.y = targetPosition.y + TargetYOffset - TargetH / 2 + BoxHeight;
            viewPosition.y = m_boxPosition.y - BoxHeight / 2;
          }
          else
          {
            viewPosition.y = m_previousViewPosition.y;
          }

          // Look-down sits half a screen below the box center. m_hasLookedDown makes the frame
          // after release snap back to the center once instead of holding the lowered y.
          if (this.LookDown)
          {
            m_hasLookedDown = true;
            viewPosition.y = m_boxPosition.y - BoxHeight / 2 - Camera.main.orthographicSize;
          }
          else if (m_hasLookedDown)
          {
            m_hasLookedDown = false;
            viewPosition.y = m_boxPosition.y - BoxHeight / 2;
          }
        }

        break;
      }

      // apply limits
      if (LimitsEnabled)
      {
        var screenHeight = Camera.main.orthographicSize * 2;
        var screenWidth = screenHeight * Camera.main.aspect;
        var halfHeight = screenHeight * 0.5f;
        var halfWidth = screenWidth * 0.5f;

        // Each limit keeps the visible half-extent inside its object's position. Right is applied
        // after left and top after bottom, so when the limits are closer together than the screen
        // size, the right and top limits win.
        if (this.LeftLimit != null)
        {
          if (viewPosition.x - halfWidth < this.LeftLimit.transform.position.x)
          {
            viewPosition.x = this.LeftLimit.transform.position.x + halfWidth;
          }
        }
        if (this.RightLimit != null)
        {
          if (viewPosition.x + halfWidth > this.RightLimit.transform.position.x)
          {
            viewPosition.x = this.RightLimit.transform.position.x - halfWidth;
          }
        }
        if (this.BottomLimit != null)
        {
          if (viewPosition.y - halfHeight < this.BottomLimit.transform.position.y)
          {
            viewPosition.y = this.BottomLimit.transform.position.y + halfHeight;
          }
        }
        if (this.TopLimit != null)
        {
          if (viewPosition.y + halfHeight > this.TopLimit.transform.position.y)
          {
            viewPosition.y = this.TopLimit.transform.position.y - halfHeight;
          }
        }
      }

      return viewPosition;
    }

    private void OnSpawnStartEventHandler(PankapuEventArgs args)
    {
      var spawnStartEvent = args.Event as SpawnStartEvent;

      if (spawnStartEvent.Target == UnitySingleton<GameManager>.Singleton.Player)
      {
        switch (args.Priority)
        {
        case EventDispatcher.EPriority.Display:
          // Only the player's spawn start at Display priority is handled. The camera and both
          // stored view positions are set to the view for the spawn point, so the next frame
          // neither eases from the old spot nor reads a stale previous view.
          this.Position = m_viewTargetPosition = m_previousViewPosition = ComputeViewTargetPosition(spawnStartEvent.Position);
          break;

        default:
          break;
        }
      }
    }

    private void OnSpawnEndEventHandler(PankapuEventArgs args)
    {
      var spawnEndEvent = args.Event as SpawnEndEvent;

      if (spawnEndEvent.Target == UnitySingleton<GameManager>.Singleton.Player)
      {
        switch (args.Priority)
        {
        case EventDispatcher.EPriority.Display:
          // Following starts only once the player's spawn has finished.
          IsEnabled = true;
          break;

        default:
          break;
        }
      }
    }

    void OnDialogOpenEventHandler(PankapuEventArgs args)
    {
      // Blur and tonemapping are guaranteed by RequireComponent and stay on only while a dialog is
      // open.
      m_blur.enabled = true;
      m_tonemapping.enabled = true;
    }

    void OnDialogClosedEventHandler(PankapuEventArgs args)
    {
      m_blur.enabled = false;
      m_tonemapping.enabled = false;
    }
  }
}
