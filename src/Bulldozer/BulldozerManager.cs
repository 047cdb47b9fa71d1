/*
 * Drives a bulldozer model from the keyboard or a gamepad and tracks usage statistics. Awake
 * initializes the settings and InControl singletons, then the physics, input, driver and motion
 * parts in that order. Update runs them each frame in the same order. Driving moves or pivots the
 * transform and scrolls the tread texture offsets. Motion sets Animator speed parameters for the
 * blade and the arm, limited by each clip's normalized time. A work counter saved in PlayerPrefs,
 * a collision counter with a one-second cooldown, and an alert dialog toggle are exposed for other
 * components.
 */
using CustomUtils;
using InControl;
using UnityEngine;

namespace Bulldozer
{
	public class BulldozerManager : MonoBehaviour
	{
		/// <summary>
		/// Set in AwakeMotion; its "BladeRotate" and "UpDownArm" layers are sampled every frame in
		/// CheckMotionAnimatorState.
		/// </summary>
		private Animator anim;

		[Header("Bull Driver")]
		public GameObject TreadsL;
		public GameObject TreadsR;
		[HideInInspector]
		public bool InDriveMode;
		[HideInInspector]
		public bool isPress;
		[HideInInspector]
		public bool isChangeSpeed;
		/// <summary>
		/// Taken from Renderer.material, which gives this renderer its own material instance, so
		/// scrolling the treads does not change other objects that share the material.
		/// </summary>
		private Material matL;
		private Material matR;
		/// <summary>
		/// U and V choose which texture axes scroll. With the defaults (U false, V true) only the y
		/// offset changes, and if both are false UpdateUvState writes nothing.
		/// </summary>
		private bool U;
		private bool V = true;
		private float scrollSpeed = 0.5f;
		private float moveSpeed = 1.75f;
		private float rotWheelSpeed = 7.5f;
		private float _scrollSpeed = 0.5f;
		private float _moveSpeed = 0.75f;
		private float _rotWheelSpeed = 7.5f;
		/// <summary>
		/// Computed as Time.time * ±scrollSpeed % 1, so the offset stays between -1 and 1. For
		/// example, at Time.time 3.2 it is 0.6 going forward and -0.6 going back.
		/// </summary>
		private float offsetL;
		private float offsetR;
		private Transform myTransform;
		private CustomControllerConfig controllerScript;
		private AnimatorStateInfo bladeRotateState;
		private float bladeRotateTime;
		private float upDownArmTime;
		/// <summary>
		/// Used as Animator float parameters that scale playback speed; a negative value plays the
		/// clip backward.
		/// </summary>
		private float BULL_ROTATE_SPEED = 1f;
		private float UP_DOWN_ARM_SPEED = 3f;
		private bool wasCalculateDump;
		private bool isJustPlus;
		private bool isEnableAlert;
		private float plusTime;
		/// <summary>
		/// Tilt window in degrees used by IsBullFalling on eulerAngles, which Unity reports in the
		/// range 0 to 360.
		/// </summary>
		private const float MAX_ANGLE_ROTATE = 300f;
		private const float MIN_ANGLE_ROTATE = 50f;

		private void Awake()
		{
			Singleton<SettingConfig>.Instance.Init();
			SingletonMonoBehavior<InControlManager>.Instance.Init();
			// AwakePhysic runs first so the saved dump count is loaded before any frame can
			// increment it, and AwakeInput must run before Update because every Is* check
			// dereferences controllerScript.
			AwakePhysic();
			AwakeInput();
			AwakeDriver();
			AwakeMotion();
		}

		private void OnEnable()
		{
			// Reapplies the menu's current language each time this component is enabled.
			Singleton<MenuManager>.Instance.SetLangguage(Singleton<MenuManager>.Instance.currentLangguage);
		}

		private void Update()
		{
			// Physics runs first, so CalculateDump reads this frame's input before the driver
			// moves the bulldozer.
			UpdatePhysic();
			UpdateInput();
			UpdateDriver();
			UpdateMotion();
		}

		private void AwakeDriver()
		{
			myTransform = transform;
			// Requires TreadsL and TreadsR to be assigned and to carry a Renderer, otherwise
			// GetComponent returns null and the material access throws.
			StartUvScript();
		}

		private void StartUvScript()
		{
			matL = TreadsL.GetComponent<Renderer>().material;
			matR = TreadsR.GetComponent<Renderer>().material;
		}

		private void UpdateDriver()
		{
			UpdateUvState();
			DriveMove();
		}

		private void UpdateUvState()
		{
			// Uses the same offset on both axes when U and V are both set, so the texture moves
			// diagonally.
			if (U && V)
			{
				matL.mainTextureOffset = new Vector2(offsetL, offsetL);
				matR.mainTextureOffset = new Vector2(offsetR, offsetR);
			}
			else if (U)
			{
				matL.mainTextureOffset = new Vector2(offsetL, 0f);
				matR.mainTextureOffset = new Vector2(offsetR, 0f);
			}
			else if (V)
			{
				matL.mainTextureOffset = new Vector2(0f, offsetL);
				matR.mainTextureOffset = new Vector2(0f, offsetR);
			}
		}

		private void DriveMove()
		{
			// Starts the frame as true and goes back to false only in the final else, when no
			// drive input is active.
			InDriveMode = true;
			// Checks run in priority order: both fronts move forward along local right, both backs
			// move backward, and otherwise a single tread pivots around the opposite tread. At
			// deltaTime 0.02, a straight move covers 1.75 * 0.02 = 0.035 units and a pivot turns
			// 7.5 * 0.02 = 0.15 degrees.
			if (IsDriveRightFrontWheel() && IsDriveLeftFrontWheel())
			{
				myTransform.position += myTransform.right * moveSpeed * Time.deltaTime;
				offsetR = Time.time * scrollSpeed % 1f;
				offsetL = Time.time * scrollSpeed % 1f;
			}
			else if (IsDriveLeftBackWheel() && IsDriveRightBackWheel())
			{
				myTransform.position -= myTransform.right * moveSpeed * Time.deltaTime;
				offsetR = Time.time * -scrollSpeed % 1f;
				offsetL = Time.time * -scrollSpeed % 1f;
			}
			else if (IsDriveRightFrontWheel())
			{
				// Only the right tread is driven, so the body swings around the left tread's
				// position and only offsetR scrolls.
				myTransform.RotateAround(TreadsL.transform.position, -Vector3.up, Time.deltaTime * rotWheelSpeed);
				offsetR = Time.time * scrollSpeed % 1f;
			}
			else if (IsDriveRightBackWheel())
			{
				myTransform.RotateAround(TreadsL.transform.position, Vector3.up, Time.deltaTime * rotWheelSpeed);
				offsetR = Time.time * -scrollSpeed % 1f;
			}
			else if (IsDriveLeftFrontWheel())
			{
				myTransform.RotateAround(TreadsR.transform.position, Vector3.up, Time.deltaTime * rotWheelSpeed);
				offsetL = Time.time * scrollSpeed % 1f;
			}
			else if (IsDriveLeftBackWheel())
			{
				myTransform.RotateAround(TreadsR.transform.position, -Vector3.up, Time.deltaTime * rotWheelSpeed);
				offsetL = Time.time * -scrollSpeed % 1f;
			}
			else
			{
				isPress = false;
				InDriveMode = false;
			}
		}

		private void AwakeInput()
		{
			// Looked up on the same GameObject; each gamepad check calls GetCommand on it.
			controllerScript = GetComponent<CustomControllerConfig>();
		}

		private void UpdateInput()
		{
		}

		private bool IsDriveLeftBackWheel()
		{
			// Each Is* check is true if either its keyboard key or its mapped gamepad command is
			// pressed.
			return keyboardF() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.DriveLeftBackWheel));
		}

		private bool IsDriveLeftFrontWheel()
		{
			return keyboardR() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.DriveLeftFrontWheel));
		}

		private bool IsDriveRightBackWheel()
		{
			return keyboardH() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.DriveRightBackWheel));
		}

		private bool IsDriveRightFrontWheel()
		{
			return keyboardY() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.DriveRightFrontWheel));
		}

		private bool IsBladeRotateLeft()
		{
			return keyboardA() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.RotateArmLeft));
		}

		private bool IsBladeRotateRight()
		{
			return keyboardD() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.RotateArmRight));
		}

		private bool IsLiftUpArm()
		{
			return keyboardW() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.RiseBigArm));
		}

		private bool IsPullDownArm()
		{
			return keyboardS() || CustomGamePadInput.IsPress(controllerScript.GetCommand(CommandID.DownBigArm));
		}

		private bool keyboardR()
		{
			// Opposing keys cancel each other: if R and F are both held, keyboardR and keyboardF
			// both return false, so the result depends on the gamepad alone. The other key pairs
			// (Y/H, A/D, W/S) work the same way.
			if (Input.GetKey(KeyCode.R) && !Input.GetKey(KeyCode.F))
			{
				return true;
			}
			return false;
		}

		private bool keyboardY()
		{
			if (Input.GetKey(KeyCode.Y) && !Input.GetKey(KeyCode.H))
			{
				return true;
			}
			return false;
		}

		private bool keyboardF()
		{
			if (Input.GetKey(KeyCode.F) && !Input.GetKey(KeyCode.R))
			{
				return true;
			}
			return false;
		}

		private bool keyboardH()
		{
			if (Input.GetKey(KeyCode.H) && !Input.GetKey(KeyCode.Y))
			{
				return true;
			}
			return false;
		}

		private bool keyboardA()
		{
			if (Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D))
			{
				return true;
			}
			return false;
		}

		private bool keyboardD()
		{
			if (Input.GetKey(KeyCode.D) && !Input.GetKey(KeyCode.A))
			{
				return true;
			}
			return false;
		}

		private bool keyboardW()
		{
			if (Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.S))
			{
				return true;
			}
			return false;
		}

		private bool keyboardS()
		{
			if (Input.GetKey(KeyCode.S) && !Input.GetKey(KeyCode.W))
			{
				return true;
			}
			return false;
		}

		private void AwakeMotion()
		{
			anim = GetComponent<Animator>();
			// Starts animator layer index 2 at normalized time 0.5 as soon as the Animator is
			// found.
			anim.Play(0, 2, 0.5f);
		}

		private void UpdateMotion()
		{
			CheckMotionAnimatorState();
			MotionBladeRotate();
			MotionUpDownArm();
		}

		private void CheckMotionAnimatorState()
		{
			// Normalized time is the playhead position in each clip, from 0 at the start to 1 at
			// the end, and the motion methods use it as a position limit.
			bladeRotateState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("BladeRotate"));
			upDownArmTime = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("UpDownArm")).normalizedTime;
			bladeRotateTime = bladeRotateState.normalizedTime;
		}

		private void MotionBladeRotate()
		{
			// The 0.01 and 0.99 limits stop the blade just inside the clip's ends. Left is checked
			// first, so if both directions are pressed on the gamepad, left wins.
			if (bladeRotateTime > 0.01 && IsBladeRotateLeft())
			{
				anim.SetFloat("BladeRotateSpeed", -BULL_ROTATE_SPEED);
			}
			else if (bladeRotateTime < 0.99 && IsBladeRotateRight())
			{
				anim.SetFloat("BladeRotateSpeed", BULL_ROTATE_SPEED);
			}
			else
			{
				anim.SetFloat("BladeRotateSpeed", 0f);
			}
		}

		private void MotionUpDownArm()
		{
			// Lifting is allowed while the arm is below the clip end (1), and lowering while it is
			// above the start (0); otherwise the speed is set to 0 and the arm holds its pose.
			if (upDownArmTime < 1f && IsLiftUpArm())
			{
				anim.SetFloat("ArmSpeed", UP_DOWN_ARM_SPEED);
			}
			else if (upDownArmTime > 0f && IsPullDownArm())
			{
				anim.SetFloat("ArmSpeed", -UP_DOWN_ARM_SPEED);
			}
			else
			{
				anim.SetFloat("ArmSpeed", 0f);
			}
		}

		[HideInInspector]
		public bool IsTriggerTarget
		{
			get;
			private set;
		}

		[HideInInspector]
		public int TotalCollision
		{
			get;
			private set;
		}

		[HideInInspector]
		public int TotalDump
		{
			get;
			private set;
		}

		private void AwakePhysic()
		{
			// Loads the saved count only when the key exists and is nonzero; otherwise TotalDump
			// stays at 0.
			if (PlayerPrefs.HasKey("YumboDump") && PlayerPrefs.GetInt("YumboDump") != 0)
			{
				TotalDump = PlayerPrefs.GetInt("YumboDump");
			}
		}

		private void UpdatePhysic()
		{
			CalculateDump();
			ResetPlusTime();
		}

		private void OnCollisionEnter(Collision collision)
		{
			if (collision.gameObject.CompareTag("Target"))
			{
				IsTriggerTarget = true;
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag("Target"))
			{
				IsTriggerTarget = true;
			}
		}

		/// <summary>
		/// One-second cooldown: isJustPlus blocks further increments until ResetPlusTime has
		/// accumulated more than 1 second. Calls at 0.0 s and 0.5 s count once, and a call at 1.1 s
		/// counts again.
		/// </summary>
		public void PlusTotalCollision()
		{
			if (!isJustPlus)
			{
				TotalCollision++;
				isJustPlus = true;
			}
		}

		/// <summary>
		/// Shows the dialog with the given localization key only if it is not already visible.
		/// Hides it only when this instance was the one that showed it, as tracked by
		/// isEnableAlert.
		/// </summary>
		public void AlertCollision(string _alertLocalizeKey, bool _isEnableAlert)
		{
			if (_isEnableAlert)
			{
				if (!GUIManager.IsGUIActive(GUIName.AlertDialog))
				{
					TextManager.SetText(DynamicTextName.Alert, _alertLocalizeKey);
					GUIManager.ShowGUI(GUIName.AlertDialog);
					isEnableAlert = true;
				}
			}
			else if (GUIManager.IsGUIActive(GUIName.AlertDialog) && isEnableAlert)
			{
				TextManager.SetText(DynamicTextName.Alert, "null");
				GUIManager.HideGUI(GUIName.AlertDialog);
				isEnableAlert = false;
			}
		}

		private void CalculateDump()
		{
			// wasCalculateDump is private and is only ever set to true, so each component instance
			// adds at most one to the persisted "YumboDump" total, on its first frame with any
			// work input.
			if (IsBullWorking() && !wasCalculateDump)
			{
				TotalDump++;
				PlayerPrefs.SetInt("YumboDump", TotalDump);
				wasCalculateDump = true;
			}
		}

		private void ResetPlusTime()
		{
			if (isJustPlus)
			{
				plusTime += Time.deltaTime;
				if (plusTime > 1f)
				{
					isJustPlus = false;
					plusTime = 0f;
				}
			}
		}

		public bool IsBullMoving()
		{
			if (IsDriveLeftFrontWheel() || IsDriveRightFrontWheel() || IsDriveLeftBackWheel() || IsDriveRightBackWheel())
			{
				return true;
			}
			return false;
		}

		public bool IsBullWorking()
		{
			// Any drive, blade or arm input counts as working.
			return IsBullMoving() || IsBladeRotateLeft() || IsBladeRotateRight() || IsLiftUpArm() || IsPullDownArm();
		}

		public bool IsBullFalling()
		{
			// Returns true when the x or z tilt lies strictly between 50 and 300 degrees. For
			// example, x = 10 is upright, x = 90 counts as falling, and x = 330 (−30) does not.
			if ((transform.eulerAngles.x < MAX_ANGLE_ROTATE && transform.eulerAngles.x > MIN_ANGLE_ROTATE) || (transform.eulerAngles.z < MAX_ANGLE_ROTATE && transform.eulerAngles.z > MIN_ANGLE_ROTATE))
			{
				return true;
			}
			return false;
		}
	}
}
