using UnityEngine;

/// <summary>
/// Script to capture and to react to touch orders.
/// </summary>
public class RadarControlScript : MonoBehaviour
{
    #region Public members

    /// <summary>
    /// A camera to position a touch the press.
    /// </summary>
    public Camera sensitiveCamera;

    /// <summary>
    /// A surface for touch press.
    /// </summary>
    public Collider buttonsCollider;

    /// <summary>
    /// The height offset of the shield when touched.
    /// </summary>
    public float offset;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the radar instance.
    /// </summary>
    /// <value>
    /// The radar instance.
    /// </value>
    [HideInInspector]
    public static RadarControlScript Instance
    {
        get
        {
            return RadarControlScript.instance;
        }
    }

    #endregion

    #region Public API

    /// <summary>
    /// Gets the radar radius.
    /// </summary>
    /// <returns>The radius of the radar.</returns>
    public float GetRadarRadius()
    {
        // The radar radius is the half-width along x of the collider's world-space bounds.
        return this.buttonsCollider.bounds.extents[0];
    }

    /// <summary>
    /// Catch an event that deploys the shield.
    /// </summary>
    public void TriggerDeployment()
    {
        PlayerShieldGeneratorScript.Instance.SetShieldActive(true);
    }

    /// <summary>
    /// Gets triggered by the player.
    /// </summary>
    /// <param name="radius">The distance from the planet.</param>
    /// <param name="height">The height from the plane.</param>
    public void TriggerDeployment(float radius, float height)
    {
        // Original direction.
        Vector3 touchOffsetDir = new Vector3(radius, -height, 0f);

        // Rotation of screen.
        var rotation = Quaternion.AngleAxis(RadToDegrees * (GamePlayCamera.Instance.TotalRotationAngle) + 90, Vector3.forward);
        touchOffsetDir = rotation * touchOffsetDir;

        // No Z-plane.
        touchOffsetDir.z = 0;
        touchOffsetDir.Normalize();

        // Compute the press point.
        Vector3 interactionPoint = PlayerShieldGeneratorScript.Instance.GetShieldPosition() + this.offset * touchOffsetDir;

        // A point outside the radar disc is moved onto its rim, in the same direction measured
        // from the disc centre.
        if ((interactionPoint - this.buttonsCollider.bounds.center).sqrMagnitude >
            this.buttonsCollider.bounds.extents.x * this.buttonsCollider.bounds.extents.x)
        {
            interactionPoint = this.buttonsCollider.bounds.center + this.buttonsCollider.bounds.extents.x * touchOffsetDir;
        }

        // Forward the shield deployment event.
        // The deployment machinery is - of course - not part of this class.
        PlayerShieldGeneratorScript.Instance.ResetShieldPosition(interactionPoint);
    }

    /// <summary>
    /// Called when the gamepad's left stick is back in its dead zone. The stick's direction goes
    /// straight to TriggerDeployment, so no stick position is held here to clear.
    /// </summary>
    public void ClearLeftPos()
    {
    }

    #endregion

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The last radar to wake becomes the instance.
        RadarControlScript.instance = this;
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        this.isPressed = false;
        this.numberOfTouches = 0;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    private void Update()
    {
        if (GameStateScript.Instance.Victory)
        {
            if (this.isPressed)
            {
                // On victory, a held press is released and touch input is ignored.
                this.releaseButtons(Vector3.zero);
            }

            return;
        }

        this.checkInputState();
    }

    /// <summary>
    /// Checks the raycast at the last button position.
    /// </summary>
    /// <returns>True if the ray hit the collider.</returns>
    private bool checkRaycast()
    {
        Ray testRay = this.sensitiveCamera.ScreenPointToRay(this.lastButtonPosition);
        bool didHit = false;

        // All hits are checked, so colliders in front of the radar do not block it. The target
        // point comes from the hit on the radar collider.
        foreach (RaycastHit hit in Physics.RaycastAll(testRay))
        {
            if (hit.collider == this.buttonsCollider)
            {
                PlayerShieldGeneratorScript.Instance.ResetShieldPosition(hit.point);
                didHit = true;
            }
        }

        return didHit;
    }

    /// <summary>
    /// Presses the buttons.
    /// </summary>
    /// <param name="position">The position.</param>
    private void pressButtons(Vector3 position)
    {
        // Each new press restarts the touch count used by buttonsDown.
        this.numberOfTouches = 0;
        this.isPressed = true;

        this.buttonsDown(position);
    }

    /// <summary>
    /// Releases the buttons.
    /// </summary>
    /// <param name="position">The position.</param>
    private void releaseButtons(Vector3 position)
    {
        this.isPressed = false;
    }

    /// <summary>
    /// Processes the buttons down.
    /// </summary>
    /// <param name="position">The position.</param>
    private void buttonsDown(Vector3 position)
    {
        if (this.sensitiveCamera == null)
        {
            return;
        }

        this.numberOfTouches++;

        // On the second buttonsDown of a press, the previous position is kept as lastButtonDown,
        // which is the value releaseButtons receives.
        if (this.numberOfTouches == 2)
        {
            this.lastButtonDown = this.lastButtonPosition;
        }

        this.lastButtonPosition = position;
        this.checkRaycast();
    }

    /// <summary>
    /// Does the actual work of checking for touch input.
    /// </summary>
    private void checkInputState()
    {
        int count = 0;
        foreach (var touch in Input.touches)
        {
            // Every active touch updates the target in turn, so with several fingers the last
            // touch processed in the frame wins.
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
            {
                count++;

                if (this.isPressed)
                {
                    this.buttonsDown(touch.position);
                }
                else
                {
                    this.pressButtons(touch.position);
                }
            }
        }

        // The press is released only once no touch is active.
        if (count == 0 && this.isPressed == true)
        {
            this.releaseButtons(this.lastButtonDown);
        }
    }

    /// <summary>
    /// Conversion rad to degrees.
    /// </summary>
    private const float RadToDegrees = 57.29578f;

    /// <summary>
    /// Is the button pressed?
    /// </summary>
    private bool isPressed;

    /// <summary>
    /// Reference position for button.
    /// </summary>
    private Vector3 lastButtonPosition;

    /// <summary>
    /// Reference position for button.
    /// </summary>
    private Vector3 lastButtonDown;

    /// <summary>
    /// Instance.
    /// </summary>
    private static RadarControlScript instance;

    /// <summary>
    /// Number of touches.
    /// </summary>
    private int numberOfTouches;
}
