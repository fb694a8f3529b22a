/*
 * Turns per-frame camera input into yaw on pivotX and clamped pitch on pivotY, and publishes the
 * last frame's movement in static fields. Start registers with SHInput.camera, seeds the pitch
 * from the transform and applies the saved invert setting. It then keeps sensitivities scaled by
 * the settings value in the original fields. Update does nothing while paused or locked, and in
 * DrunkMode the input drives a decaying velocity instead of rotating directly.
 */
using UnityEngine;

using InputSystem;

[AddComponentMenu("SUPERHOT/Player/Camera Look")]
public class CameraLook : MonoBehaviour
{
	/// <summary>
	/// Set to whichever CameraLook ran Awake last.
	/// </summary>
	public static CameraLook instance;

	public Transform pivotX;
	public Transform pivotY;

	public float sensitivityX = 15f;
	public float sensitivityY = 15f;

	public float gamepadSensitivityX = 6f;
	public float gamepadSensitivityY = 6f;

	public float switchSensitivityX = 3f;
	public float switchSensitivityY = 1f;

	public float gamepadExponentiality = 3f;

	public float switchExponentiality = 1.5f;

    public float gamepadDeadzone = 0.03f;

	public float minimumY = -60f;
	public float maximumY = 60f;

	public float switchDeadzone;

	[HideInInspector]
	public float rotationY;

	public static float lastFrameXmovement;
	public static float lastFrameYmovement;

	public static bool locked;

	[HideInInspector]
	public bool DrunkMode;

	[HideInInspector]
	public float originalSensitivityX;
	[HideInInspector]
	public float originalSensitivityY;
	[HideInInspector]
	public float originalGamepadSensitivityX;
	[HideInInspector]
	public float originalGamepadSensitivityY;

	protected float VelocityX;
	protected float VelocityY;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		SHInput.camera.Init(this);

		// Pitch is kept with the opposite sign of the x euler angle, matching how Update writes
		// -rotationY back onto pivotY.
		rotationY = -transform.rotation.eulerAngles.x;
		if (GetComponent<Rigidbody>()) GetComponent<Rigidbody>().freezeRotation = true;

		if ((bool)SaveManager.Instance.GetValue("invertMouse", false))
		{
			// Invert flips sensitivityY's current sign but forces the gamepad value negative
			// whatever its sign.
			sensitivityY *= -1f;
			gamepadSensitivityY = -Mathf.Abs(gamepadSensitivityY);
		}

		originalSensitivityX = sensitivityX * Settings.Instance.Sensitivity;
		originalSensitivityY = sensitivityY * Settings.Instance.Sensitivity;
		originalGamepadSensitivityX = gamepadSensitivityX * Settings.Instance.Sensitivity;
		originalGamepadSensitivityY = gamepadSensitivityY * Settings.Instance.Sensitivity;

		// After Start the live sensitivities are zero and their scaled values exist only in the
		// original fields.
		sensitivityX = 0f;
		sensitivityY = 0f;
		gamepadSensitivityX = 0f;
		gamepadSensitivityY = 0f;		
	}

	void Update()
	{
		if (Pause.PAUSED)
			return;

		if (locked)
			return;

		var cameraInput = SHInput.camera.GetInput();

		var xMouse = cameraInput.delta.x;
		var yMouse = cameraInput.delta.y;

		if(DrunkMode)
		{
			// Velocity loses 99% of itself per second of unscaled time, applied linearly per
			// frame: with V = 2 and a 0.016 s frame, V becomes 2 - 2*0.99*0.016 ≈ 1.968.
			VelocityX = VelocityX - (VelocityX * 0.99f) * Time.unscaledDeltaTime;
			VelocityY = VelocityY - (VelocityY * 0.99f) * Time.unscaledDeltaTime;

			// The stop test reads only the horizontal velocity but zeroes both axes.
			if (Mathf.Abs(VelocityX) < 0.1f)
			{
				VelocityX = 0;
				VelocityY = 0;
			}

			var deltaX = xMouse * Time.unscaledDeltaTime * 5f;
			var deltaY = yMouse * Time.unscaledDeltaTime * 5f;

			// New input replaces the velocity when it points the other way or is larger in the
			// same direction; with VelocityX = 1, a delta of 0.5 leaves it at 1 while a delta of
			// -0.2 sets it to -0.2.
			if (deltaX > 0)
			{
				if (VelocityX < 0 || VelocityX < deltaX)
				{
					VelocityX = deltaX;
				}
			}
			else if (deltaX < 0)
			{
				if (VelocityX > 0 || VelocityX > deltaX)
				{
					VelocityX = deltaX;
				}
			}

			if (deltaY > 0)
			{
				if (VelocityY < 0 || VelocityY < deltaY)
				{
					VelocityY = deltaY;
				}
			}
			else if (deltaY < 0)
			{
				if (VelocityY > 0 || VelocityY > deltaY)
				{
					VelocityY = deltaY;
				}
			}

			pivotX.Rotate(0, VelocityX, 0);
			lastFrameXmovement = VelocityX;


			rotationY += VelocityY;
		}
		else
		{
			pivotX.Rotate(0, xMouse, 0);
			lastFrameXmovement = xMouse;
			rotationY += yMouse;
		}

		rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
		pivotY.localEulerAngles = new Vector3(-rotationY, pivotY.localEulerAngles.y, 0f);

		lastFrameYmovement = yMouse;
	}
}
