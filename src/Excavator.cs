/*
 * Simulates a tracked excavator in Unity from player input each frame. Presses from a configurable
 * list of gamepad buttons and axes, from fixed keyboard keys and from on-screen sticks and buttons
 * are merged into boolean flags. The drive step turns the tread flags into movement or pivoting of
 * the transform, and the motion step turns the arm flags into Animator speed parameters, each
 * bounded by its layer's normalized time. The same flags also drive the lever animations, a
 * priority-based choice of sound clip and the tread texture scrolling. Move and motion speeds come
 * from a shared settings list at start and are scaled by fixed multipliers, with a floor on the
 * user factor.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All regions share this one component's fields: the input region writes the press flags, drive
/// and motion read them, and values such as isArmMotion, isPressJorL and the UV offsets are written
/// in one region and read in another, so changing what one region writes can change how another
/// behaves.
/// </summary>
public class Excavator : MonoBehaviour
{
	/// <summary>
	/// Master gates read each frame: CanRotating blocks only the swing, DriveMove runs only while
	/// both CanGoing and canWorking are true, and canWorking false also zeroes the motion speed
	/// parameters. They are public, and Awake sets all three to true.
	/// </summary>
	[HideInInspector]
	public bool CanRotating = false;
	[HideInInspector]
	public bool CanGoing = false;
    [HideInInspector]
    public bool canWorking = false;
	/// <summary>
	/// Found in Awake. The default poses, lever animations and all motion speeds go through it, so
	/// the GameObject needs an Animator whose layers and parameters carry the names used below.
	/// </summary>
	private Animator anim;
    // 最大回転角度
    private const float MAX_ANGLE_ROTATE = 300;
    // 最小回転角度
    private const float MIN_ANGLE_ROTATE = 50;
    // 倍速
    private const float default_multiply_MoveSpeed = 2.0f;

	private void Awake()
	{
		// Cached here, before Start, because SetDefaultAnimation in Start and every Update step
		// use it.
		anim = GetComponent<Animator>();
		AwakeDriveSript();
		CanGoing = true;
        canWorking = true;
        CanRotating = true;
	}

	/// <summary>
	/// ユンボ制御のextension
	/// </summary>
	void Start()
	{
		SetDefaultAnimation();
		StartAllScriptExtension();
        // A saved "Pattern" string replaces the field default "patternJIS"; with no saved key the
        // default is passed to ChangePattern unchanged. Only SettingPattern compares this value.
        if(PlayerPrefs.HasKey("Pattern")){
            pattern = PlayerPrefs.GetString("Pattern");
        }
        ChangePattern(pattern);
	}

    void OnEnable(){
        // Reapplies the menu manager's current language each time this component is enabled, by
        // handing its own currentLangguage back to SetLangguage.
        Singleton<MenuManager>.Instance.SetLangguage(Singleton<MenuManager>.Instance.currentLangguage);
    }
	/// <summary>
	/// ユンボの制御
	/// </summary>
	void Update()
	{
		UpdateAllScriptExtension();
	}

    #region Question Yumbo fall
    /// <summary>
    /// Used by sound: while any drive or motion flag set earlier in the same Update is true,
    /// UpdateSoundState keeps the current clip instead of switching to the idle clip. Grapple
    /// rotation is not among these flags.
    /// </summary>
    public bool IsYumboWorking(){
        
        if(InDriveMode || isPressAorD || isPressIorK
        || isPressJorL || isPressWorS){
            return true;
        }
        return false;
    }
    // 倒れた
    public bool IsYumboFalling(){
        // Unity reports Euler angles from 0 to 360, so a tilt between 50 and 300 degrees on x or
        // on z counts as fallen. For example x of 340 (20 degrees back) or 45 is upright, while 90
        // or 120 is fallen; heading (y) is ignored. The && pairs bind before ||, so each axis is
        // tested on its own.
        if(transform.eulerAngles.x < MAX_ANGLE_ROTATE && transform.eulerAngles.x > MIN_ANGLE_ROTATE
        || transform.eulerAngles.z < MAX_ANGLE_ROTATE && transform.eulerAngles.z > MIN_ANGLE_ROTATE){
            return true;
        }
        return false;
    }

    // 倒れさせる
    public void makeYumboFall(){
        // Each call turns the body by a Time.deltaTime fraction toward its current rotation
        // composed with a fixed Euler offset. The target is rebuilt from the new rotation on every
        // call, so repeated calls keep turning the body rather than settling; at 0.02 s per frame
        // each call covers about 2 percent of that offset.
        Quaternion current = transform.rotation;
        Quaternion target = current * Quaternion.Euler(165f, 155f, 0f);
        this.transform.rotation = Quaternion.Slerp(current, target, Time.deltaTime);
    }

    /// <summary>
    /// Steps the same way as makeYumboFall, but with a caller-supplied rotation; right-multiplying
    /// applies it in the body's local axes. It must be called every frame to keep turning.
    /// </summary>
    public void changeRotationYumbo(Quaternion euler){
        Quaternion current = transform.rotation;
        Quaternion target = current * euler;
        this.transform.rotation = Quaternion.Slerp(current, target, Time.deltaTime);
    }
    #endregion

	#region ANIMATION
	/// <summary>
	/// Move to take a step at the beginning of the game.
	/// </summary>
	public void SetDefaultAnimation()
	{
		// Play with state hash 0 jumps layer 1 to normalized time 1, the end of its clip, and
		// layer 2 to a fixed point part way through, so these layers begin from set poses instead
		// of their first frame.
		anim.Play(0, 1, 1f);
		anim.Play(0, 2, 0.3628319f);
	}

    public void SetDefaultAnimationShovel(){
        // Puts animator layer 3 at normalized time 0.5, half way through its clip.
        anim.Play(0, 3, 0.5f);
    }

	/// <summary>
	/// Init extension
	/// </summary>
	private void StartAllScriptExtension()
	{
		// These helpers cache the AudioSource, tread materials and Rigidbody that the Update
		// helpers use, and they apply the speed settings, so all of them must have run before the
		// first Update.
		StartInputControlScript();
		StartSoundState();
		StartUvScript();
		StartDriveScript();
		StartPhysic();
		StartMotionState();
	}

	/// <summary>
	/// Update extension
	/// </summary>
	private void UpdateAllScriptExtension()
	{
		// Input is read first, so drive, motion and sound act on this frame's flags. UV runs
		// before drive, so the treads show the offsets DriveMove computed in the previous frame.
		// Sound runs after drive and motion so that IsYumboWorking and isArmMotion reflect this
		// frame.
		UpdateInputControlScript();
		UpdateUvState();
		UpdateDriveState();
		UpdateMotionState();
		UpdateSoundState();
		UpdatePhysic();
	}
	#endregion

	#region DRIVE
	/// <summary>
	/// Cleared at the start of every UpdateDriveState and set by DriveMove while a tread moves, so
	/// it is false for any frame in which driving is gated off.
	/// </summary>
	[HideInInspector]
	public bool InDriveMode = false;
	/// <summary>
	/// Set only by straight forward driving and cleared when no drive case matches; reverse and
	/// single-tread turns leave it unchanged.
	/// </summary>
	[HideInInspector]
	public bool isPress = false;
	/// <summary>
	/// Turn pivots: a right-tread command rotates the body about the left tread object's position
	/// and a left-tread command about the right tread's, so each turn swings around the tread that
	/// is not driven.
	/// </summary>
	[HeaderAttribute("Config Main")]
	public GameObject leftTread;
	public GameObject rightTread;
	[HideInInspector]
	public bool isChangeSpeed = false;
	/// <summary>
	/// Working drive rates, overwritten by ChangeMoveSpeed: moveSpeed in units per second and
	/// rotWheelSpeed in degrees per second for RotateAround. The underscored fields keep the base
	/// values it multiplies from, so repeated setting changes do not compound.
	/// </summary>
	private float moveSpeed = 0.75f;
	private float rotWheelSpeed = 7.5f;
	private float _scrollSpeed = 0.5f;
	private float _moveSpeed = 0.75f;
	private float _rotWheelSpeed = 7.5f;
	/// <summary>
	/// Per-tread permissions, checked only for single-tread turns in DriveMove; straight forward
	/// and reverse driving do not look at them. StartDriveScript sets all four to true.
	/// </summary>
	[HideInInspector]
	public bool canDriveLeftForwardThread;
	[HideInInspector]
	public bool canDriveLeftBackThread;
	[HideInInspector]
	public bool canDriveRightForwardThread;
	[HideInInspector]
	public bool canDriveRightBackThread;
	private float _time;
	private float _driverSpeed;
	/// <summary>
	/// Cached transform used by DriveMove. It is set in StartDriveScript, so DriveMove must not run
	/// before Start.
	/// </summary>
	private Transform myTransform;

	/// <summary>
	/// Intitialize parameter drive
	/// </summary>
	private void AwakeDriveSript()
	{
		// The only drive step done in Awake; tread permissions and speeds wait for
		// StartDriveScript.
		isChangeSpeed = true;
	}

	/// <summary>
	/// Initialize the parameter that needs value before drive.
	/// </summary>
	public void StartDriveScript()
	{
		myTransform = transform;
		// All four turns start allowed, so IsConstraintDrive reports true until one of these is
		// cleared.
		canDriveLeftBackThread = canDriveRightBackThread = canDriveLeftForwardThread = canDriveRightForwardThread = true;
		// Applies the move-speed setting once, at start.
		ApplyYumboMoveSpeed();
	}

	/// <summary>
	/// Des the state.
	/// </summary>
	public void UpdateDriveState()
	{
		InDriveMode = false;
		// The lever animations follow the pressed flags before the gates, so the drive levers move
		// even while CanGoing or canWorking holds the body still.
		DriveLeverUpdateState(isPressForRight, isPressBackRight, isPressForLeft, isPressBackLeft);
		if(!CanGoing || !canWorking)
		{
			return;
		}
		DriveMove();
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Chage speed follow setting
    /// </summary>
    void ApplyYumboMoveSpeed()
    {
        // Scans the whole settings list. Every YUMBO_SPEED entry of kind MOVE_SPEED is applied,
        // and because ChangeMoveSpeed recomputes from the base values, the last matching entry
        // wins. With no match, the field defaults stay.
        foreach(Setting.SettingValue item in  Singleton<SettingConfig>.Instance.listSetting){
            if(item.settingID == Setting.SettingID.YUMBO_SPEED
              && item.kindSettingID == (int)YUMBO_SPEED.MOVE_SPEED)
            {
                ChangeMoveSpeed(item.value);
            }
        }
    }
	//////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Moves or turns the excavator according to the pressed drive levers.
	/// </summary>
	private void DriveMove()
	{
		// Cases are tried in order and only the first true one runs. Both forward treads beat a
		// single forward tread, and a right-tread case beats a left one: with right forward and
		// left back pressed, only the right-forward turn about the left tread happens.
		if(IsDrivingForward())
		{
            isPress = true;
            // Drive clip 3 at priority 3 replaces swing and arm sounds (priority 2), but not a
            // playing shovel or grapple sound (priority 4).
            SoundPriority(3, 3);
            // Motion runs after drive, so this is overridden if the small or big arm also moves
            // this frame.
            isArmMotion = false;
			InDriveMode = true;
			// Forward driving subtracts transform.forward, moving the body along its local -Z. At
			// moveSpeed 1.5 and 60 frames per second, the body moves 0.025 units a frame.
			myTransform.position -= myTransform.forward * moveSpeed * Time.deltaTime;
			// The offset is Time.time times scrollSpeed wrapped by %, a phase rather than an
			// increment: 10.3 s × 0.5 = 5.15 gives 0.15. Stopping freezes it, and restarting jumps
			// to the current time's phase.
			offsetR = Time.time * scrollSpeed % 1;
			offsetL = Time.time * scrollSpeed % 1;
		}

		else if(IsDrivingReverse())
		{
            SoundPriority(3, 3);
            isArmMotion = false;
            InDriveMode = true;
            myTransform.position += myTransform.forward * moveSpeed * Time.deltaTime;
			// C# % keeps the dividend's sign, so the reverse offset lies between -1 and 0; for
			// example -5.15 % 1 = -0.15.
			offsetR = Time.time * -scrollSpeed % 1;
			offsetL = Time.time * -scrollSpeed % 1;
		}

		else if(IsDrivingRightFrontWheel() && canDriveRightForwardThread)
		{
            SoundPriority(3, 3);
            isArmMotion = false;
            InDriveMode = true;
			// Only the right tread scrolls. The body pivots about the left tread's position at
			// rotWheelSpeed degrees per second: 15 with a setting of 1, or about 0.25 degrees a
			// frame at 60 fps.
			myTransform.RotateAround(leftTread.transform.position, -Vector3.up, Time.deltaTime * rotWheelSpeed);
			offsetR = Time.time * scrollSpeed % 1;
		}

		else if(IsDrivingRightRearWheel() && canDriveRightBackThread)
		{
            SoundPriority(3, 3);
            isArmMotion = false;
            InDriveMode = true;
			// Uses the opposite axis to the right-forward case, so backing the right tread pivots
			// the body the other way around the same point.
			myTransform.RotateAround(leftTread.transform.position, Vector3.up, Time.deltaTime * rotWheelSpeed);
			offsetR = Time.time * -scrollSpeed % 1;
		}

		else if(IsDrivingLeftFrontWheel() && canDriveLeftForwardThread)
		{
			InDriveMode = true;
            isArmMotion = false;
            SoundPriority(3, 3);
			// Left-tread turns pivot about the right tread, with axis signs mirrored from the
			// right-tread cases, and scroll only the left texture.
			myTransform.RotateAround(rightTread.transform.position, Vector3.up, Time.deltaTime * rotWheelSpeed);
			offsetL = Time.time * scrollSpeed % 1;
		}

		else if(IsDrivingLeftRearWheel() && canDriveLeftBackThread)
		{
			InDriveMode = true;
            isArmMotion = false;
            SoundPriority(3, 3);
			myTransform.RotateAround(rightTread.transform.position, -Vector3.up, Time.deltaTime * rotWheelSpeed);
			offsetL = Time.time * -scrollSpeed % 1;
		}
        else
        {
            // With no drive input, the tread offsets keep their last values, so the textures hold
            // still.
            isPress = false;
            InDriveMode = false;
        }
	}

    /// <summary>
    /// Question is driving forward
    /// </summary>
    /// <returns><c>true</c>, if driving forward was ised, <c>false</c> otherwise.</returns>
    bool IsDrivingForward(){
        // Needs both forward flags, an upright body and both forward permissions from the input
        // region; the canDrive*Thread flags are not checked for straight driving.
        if(isPressForRight && isPressForLeft && !IsYumboFalling()
           && canForLeft && canForRight)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Question is driving reverse
    /// </summary>
    /// <returns><c>true</c>, if driving reverse was ised, <c>false</c> otherwise.</returns>
    bool IsDrivingReverse(){
        if(isPressBackLeft && isPressBackRight && !IsYumboFalling()
           && canBackLeft && canBackRight)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Question is driving right front wheel
    /// </summary>
    /// <returns><c>true</c>, if driving right front wheel was ised, <c>false</c> otherwise.</returns>
    public bool IsDrivingRightFrontWheel(){
        // Single-tread tests use the input-region permission. DriveMove adds the matching
        // canDrive*Thread flag on top, so either one can block the turn.
        if(isPressForRight && !IsYumboFalling() && canForRight){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Question is driving right rear wheel
    /// </summary>
    /// <returns><c>true</c>, if driving right rear wheel was ised, <c>false</c> otherwise.</returns>
    public bool IsDrivingRightRearWheel(){
        if(isPressBackRight && !IsYumboFalling() && canBackRight){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Question is driving left front wheel
    /// </summary>
    /// <returns><c>true</c>, if driving left front wheel was ised, <c>false</c> otherwise.</returns>
    public bool IsDrivingLeftFrontWheel(){
        if(isPressForLeft && !IsYumboFalling() && canForLeft){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Question is driving left rear wheel
    /// </summary>
    /// <returns><c>true</c>, if driving left rear wheel was ised, <c>false</c> otherwise.</returns>
    public bool IsDrivingLeftRearWheel(){
        if(isPressBackLeft && !IsYumboFalling() && canBackLeft){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Question is constraint drive
    /// </summary>
    /// <returns><c>true</c>, if constraint drive was ised, <c>false</c> otherwise.</returns>
    public bool IsConstraintDrive(){
        // True only while all four tread permissions are set; clearing any one of them makes it
        // false.
        if(canDriveLeftBackThread && canDriveRightBackThread 
           && canDriveLeftForwardThread && canDriveRightForwardThread){
            return true;
        }
        return false;
    }
    #region change setting speed
    /// <summary>
    /// Sets the move speed.
    /// </summary>
    /// <param name="_speed">Speed.</param>
    public void SetMoveSpeed(float _speed)
    {
        // Sets moveSpeed directly, skipping the 0.2 floor and multipliers of ChangeMoveSpeed and
        // leaving the scroll and turn rates as they were; the next ChangeMoveSpeed replaces it.
        moveSpeed = _speed;
    }

    /// <summary>
    /// Gets the move speed.
    /// </summary>
    /// <returns>The move speed.</returns>
    public float GetMoveSpeed()
    {
        return moveSpeed;
    }

    /// <summary>
    /// Changes the speed of the move.
    /// </summary>
    /// <param name="multiplySpeed">Multiply speed.</param>
    public void ChangeMoveSpeed(float multiplySpeed)
    {
        // The user factor is floored at 0.2 and multiplied by the base value and the fixed factor
        // 2. A factor of 1 gives move 0.75 × 2 = 1.5, scroll 1 and turn 15; 0 or any negative
        // factor becomes 0.2, giving 0.3, 0.2 and 3.
        if(multiplySpeed < 0.2f){
            multiplySpeed = 0.2f;
        }
        moveSpeed = _moveSpeed * default_multiply_MoveSpeed * multiplySpeed;
        scrollSpeed = _scrollSpeed * default_multiply_MoveSpeed * multiplySpeed;
        rotWheelSpeed = _rotWheelSpeed * default_multiply_MoveSpeed * multiplySpeed;
    }

    /// <summary>
    /// Sets the speed of the rotate wheel.
    /// </summary>
    /// <param name="_speed">Speed.</param>
    public void SetRotateWheelSpeed(float _speed)
    {
        // Overrides only the turn rate, without the floor or multipliers; the next ChangeMoveSpeed
        // replaces it.
        rotWheelSpeed = _speed;
    }

    /// <summary>
    /// Gets the speed of the rotate wheel.
    /// </summary>
    /// <returns>The rotate wheel speed.</returns>
    public float GetRotateWheelSpeed()
    {
        return rotWheelSpeed;
    }
    #endregion
	#endregion

	#region CONTROL
	/// <summary>
	/// Initialize parameter for controller.
	/// </summary>
	void StartInputControlScript()
	{
		// Every direction permission starts open. They are public, and the drive and motion tests
		// read them each frame, so clearing one blocks that direction until it is set again.
		canForLeft = canForRight = canBackLeft = canBackRight = true;
		canW = canA = canS = canD = canI = canJ = canK = canL = true;
	}

	/// <summary>
	/// Controler handling here.
	/// </summary>
	void UpdateInputControlScript()
	{
		// Only the configured command list is polled; keyboard and virtual sources are consulted
		// inside each command's own test.
		UpdateCustomInput();
	}

    #region SYSTEM INPUT CONTROLLER
    /// <summary>
    /// Records which source gave the latest true press. Each helper below overwrites it when it
    /// returns true, so the last true check in a frame wins. UpdateMotionState reads it to choose
    /// the lever mapping and whether to swap flags for the virtual controls.
    /// </summary>
    KIND_INPUT currentInput;

    float x;
    float y;
    float z;
    float r;
    float thetaL;
    float thetaR;
    float rotateGrappleJoystick;

    /// <summary>
    /// Action flags named after their default keys rather than the action: w swings right, s swings
    /// left, d opens and a closes the small arm, i lowers and k raises the big arm, l opens and j
    /// closes the shovel and grapple. UpdateCustomInput rewrites each one whose command is in the
    /// list, and SettingPattern may swap four of them.
    /// </summary>
    [HideInInspector]
    public bool w;
    [HideInInspector]
    public bool a;
    [HideInInspector]
    public bool s;
    [HideInInspector]
    public bool d;
    [HideInInspector]
    public bool i;
    [HideInInspector]
    public bool j;
    [HideInInspector]
    public bool k;
    [HideInInspector]
    public bool l;
    /// <summary>
    /// Tread flags from UpdateCustomInput. DriveMove combines them into straight driving or
    /// single-tread turns, and DriveLeverUpdateState animates the drive levers from them.
    /// </summary>
    [HideInInspector]
    public bool isPressForLeft;
    [HideInInspector]
    public bool isPressForRight;
    [HideInInspector]
    public bool isPressBackLeft;
    [HideInInspector]
    public bool isPressBackRight;
    /// <summary>
    /// Grapple rotation flags from UpdateCustomInput, read directly by MotionRotateGrapple with no
    /// permission or end-of-clip check.
    /// </summary>
    [HideInInspector]
    public bool isGrappleRotateRight;
    [HideInInspector]
    public bool isGrappleRotateLeft;
    /// <summary>
    /// Tread permissions, combined with the press flags in the IsDriving* tests.
    /// </summary>
    [HideInInspector]
    public bool canForLeft;
    [HideInInspector]
    public bool canForRight;
    [HideInInspector]
    public bool canBackLeft;
    [HideInInspector]
    public bool canBackRight;
    /// <summary>
    /// Motion permissions, each ANDed with its action flag in the motion tests: canW and canS for
    /// the swing, canD and canA for the small arm, canI and canK for the big arm, canL and canJ for
    /// the shovel and grapple.
    /// </summary>
    [HideInInspector]
    public bool canW;
    [HideInInspector]
    public bool canA;
    [HideInInspector]
    public bool canS;
    [HideInInspector]
    public bool canD;
    [HideInInspector]
    public bool canI;
    [HideInInspector]
    public bool canJ;
    [HideInInspector]
    public bool canK;
    [HideInInspector]
    public bool canL;

    //Controller keyboard
    bool keyboardW()
    {
        if(Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.S)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
    }

	bool keyboardS()
    {
		if(Input.GetKey(KeyCode.S) && !Input.GetKey(KeyCode.W)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
    }

	bool keyboardA()
    {
		if(Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
    }

	bool keyboardD()
    {
		if(Input.GetKey(KeyCode.D) && !Input.GetKey(KeyCode.A)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;

    }

	bool keyboardI()
	{
		if(Input.GetKey(KeyCode.I) && !Input.GetKey(KeyCode.K)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
	}

	bool keyboardK()
	{
		if(Input.GetKey(KeyCode.K) && !Input.GetKey(KeyCode.I)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
	}

	bool keyboardJ()
	{
		if(Input.GetKey(KeyCode.J) && !Input.GetKey(KeyCode.L)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
	}

	bool keyboardL()
	{
		if(Input.GetKey(KeyCode.L) && !Input.GetKey(KeyCode.J)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
	}

    bool keyboardR()
    {
		// R and F drive the left tread forward and back, and Y and H the right tread, through the
		// IsDrive*Wheel tests.
		if(Input.GetKey(KeyCode.R) && !Input.GetKey(KeyCode.F)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
    }

    bool keyboardY()
    {
		if(Input.GetKey(KeyCode.Y) && !Input.GetKey(KeyCode.H)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
    }

	bool keyboardF()
	{
		if(Input.GetKey(KeyCode.F) && !Input.GetKey(KeyCode.R)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
	}

	bool keyboardH()
	{
		if(Input.GetKey(KeyCode.H) && !Input.GetKey(KeyCode.Y)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
	}

    bool keyboardGrappleRotateRight(){
        if(Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
    }

    bool keyboardGrappleRotateLeft(){
        if(!Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.DownArrow)){
            currentInput = KIND_INPUT.KeyBoard;
            return true;
        }
		return false;
    }

    //Controller for joysticks
    bool joystickW()
    {
        // thetaL is compared as an angle in degrees. Up covers 20 to 160 exclusive and down covers
        // -160 to -20, leaving 40-degree gaps around the horizontal where neither fires.
        if(thetaL < 160 && thetaL > 20)
        {
            currentInput = KIND_INPUT.GamePad;
            return true;
        }
        return false;
    }

    bool joystickS()
    {
        if(thetaL < -20 && thetaL > -160)
        {
            currentInput = KIND_INPUT.GamePad;
            return true;
        }
        return false;
    }

    bool joystickA()
    {
        // Left covers angles beyond ±110 and right covers angles within ±70, each 140 degrees
        // wide. They overlap the up and down sectors between 20 and 70 and between 110 and 160,
        // where one stick position sets two directions.
        if(thetaL < -110 || thetaL > 110)
        {
            currentInput = KIND_INPUT.GamePad;
            return true;
        }
        return false;

    }

    bool joystickD()
    {
        // A centred stick gives angle 0, which lies inside the right sector, so right also
        // requires a non-zero x or y reading; the other sectors exclude 0 and need no such check.
        if(x != 0 || y != 0)
        {
            if(thetaL < 70 && thetaL > -70)
            {
                currentInput = KIND_INPUT.GamePad;
                return true;
            }
        }
        return false;
    }

    bool joystickI()
    {
        if(thetaR < 160 && thetaR > 20)
        {
            currentInput = KIND_INPUT.GamePad;
            return true;
        }
        return false;
    }

	bool joystickL()
	{
		// Same check for the right stick, using z and r as its components.
		if(z != 0 || r != 0)
		{
			if(thetaR < 70 && thetaR > -70)
			{
                currentInput = KIND_INPUT.GamePad;
				return true;
			}
		}
		return false;
	}

    bool joystickK()
    {
        if(thetaR < -20 && thetaR > -160)
        {
            currentInput = KIND_INPUT.GamePad;
            return true;
        }
        return false;
    }

    bool joystickJ()
    {
        if(thetaR < -110 || thetaR > 110)
        {
            currentInput = KIND_INPUT.GamePad;
            return true;
        }
        return false;

    }

    /// <summary>
    /// Latest values pushed by GetJoyStickValues. The pointer-up flags start true, so the sticks
    /// read as released until the first press.
    /// </summary>
    Vector2 joystickleftVector;
    Vector2 joystickrightVector;
    bool isPointerUpLeft = true;
    bool isPointerUpRight = true;

    /// <summary>
    /// Routes an on-screen stick's vector and release state by the stick object's name; a name
    /// other than the two listed is ignored.
    /// </summary>
    public void GetJoyStickValues(string joystickName, Vector2 inputVector, bool _isPointerUp)
    {
        if(joystickName == "Fixed JoystickLeft")
        {
            joystickleftVector = inputVector;
            isPointerUpLeft = _isPointerUp;
        }
        else if(joystickName == "Fixed JoystickRight")
        {
            joystickrightVector = inputVector;
            isPointerUpRight = _isPointerUp;
        }
    }

    /// <summary>
    /// Half-width in degrees of each virtual direction sector. A stick within 60 degrees of an axis
    /// triggers that direction, so neighbouring sectors overlap by 30 degrees and a 45-degree
    /// diagonal up and left sets both W and A.
    /// </summary>
    private const float ANGLE_JOYSTICK = 60;
    /// <summary>
    /// The virtual tests read the stored vectors, so they report the stick's last pushed state
    /// until GetJoyStickValues is called again.
    /// </summary>
    bool virtualS()
    {
        if(Vector2.Angle(joystickleftVector, Vector2.down) < ANGLE_JOYSTICK && !isPointerUpLeft){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    bool virtualW()
    {
		if(Vector2.Angle(joystickleftVector, Vector2.up) < ANGLE_JOYSTICK && !isPointerUpLeft){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    bool virtualA()
    {
		// A zero vector gives Vector2.Angle 0 with every axis, so these checks depend on the
		// pointer-up flag, true until a stick is pressed, to ignore a stick that is resting.
		if(Vector2.Angle(joystickleftVector, Vector2.left) < ANGLE_JOYSTICK && !isPointerUpLeft){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    bool virtualD()
    {
		if(Vector2.Angle(joystickleftVector, Vector2.right) < ANGLE_JOYSTICK && !isPointerUpLeft){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    bool virtualI()
    {
		if(Vector2.Angle(joystickrightVector, Vector2.up) < ANGLE_JOYSTICK && !isPointerUpRight){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    bool virtualK()
    {
        if(Vector2.Angle(joystickrightVector, Vector2.down) < ANGLE_JOYSTICK  && !isPointerUpRight){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    bool virtualJ()
    {
        if(Vector2.Angle(joystickrightVector, Vector2.left) < ANGLE_JOYSTICK && !isPointerUpRight){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    bool virtualL()
    {
		if(Vector2.Angle(joystickrightVector, Vector2.right) < ANGLE_JOYSTICK && !isPointerUpRight){
            currentInput = KIND_INPUT.VirtualKeyBoard;
            return true;
        }
		return false;
    }

    /// <summary>
    /// On-screen buttons set by ChangeVirtualKey. L1 and R1 drive the left and right tread forward,
    /// and L2 and R2 drive them backward, as read by the IsDrive*Wheel tests.
    /// </summary>
    bool virtualL1;
    bool virtualR1;
    bool virtualL2;
    bool virtualR2;


    bool virtualGrappleRotateLeft;
    bool virtualGrappleRotateRight;
    /// <summary>
    /// Sets the flag named by keyName to the pressed state; unknown names are ignored. A button
    /// stays pressed until a call with false arrives.
    /// </summary>
    public void ChangeVirtualKey(string keyName, bool isPressed){
        switch(keyName){
            case "virtualL1" : 
                virtualL1 = isPressed;
                break;
            case "virtualR1" :
                virtualR1 = isPressed;
                break;
            case "virtualL2" :
                virtualL2 = isPressed;
                break;
            case "virtualR2" :
                virtualR2 = isPressed;
                break;
            case "RotateLeft" : 
                virtualGrappleRotateLeft = isPressed;
                break;
            case "RotateRight" :
                virtualGrappleRotateRight = isPressed;
                break;
            default :
                break;
        }
    }
    #endregion

    /// <summary>
    /// Updates my custom input.
    /// </summary>
	void UpdateCustomInput()
	{
		// Each listed command ID sets one flag from its test. A flag whose command is missing from
		// the list keeps its last value, and if an ID appears twice the later entry decides.
		// Keyboard and virtual input for an action is checked only when its command is in the
		// list.
		foreach(Command command in Singleton<ConfigControllerSetting>.Instance.selectedPattern.listCommand)
		{
			switch(command.commandID)
			{
				case CommandID.DriveLeftBackWheel:
					if(IsDriveLeftBackWheel(command))
						isPressBackLeft = true;
					else
						isPressBackLeft = false;
					break;
				case CommandID.DriveLeftFrontWheel:
					if(IsDriveLeftFrontWheel(command))
						isPressForLeft = true;
					else
						isPressForLeft = false;
					break;
				case CommandID.DriveRightBackWheel:
					if(IsDriveRightBackWheel(command))
						isPressBackRight = true;
					else
						isPressBackRight = false;
					break;
				case CommandID.DriveRightFrontWheel:
					if(IsDriveRightFrontWheel(command))
						isPressForRight = true;
					else
						isPressForRight = false;
					break;
				case CommandID.RotateRight:
					if(IsRotateRight(command))
						w = true;
					else
						w = false;
					break;
				case CommandID.RotateLeft:
					if(IsRotateLeft(command))
						s = true;
					else s = false;
					break;
				case CommandID.OpenSmallArm:
					if(IsOpenSmallArm(command))
						d = true;
					else d = false;
					break;
				case CommandID.CloseSmallArm:
					if(IsCloseSmallArm(command))
						a = true;
					else a = false;
					break;
				case CommandID.RiseBigArm:
					if(IsRiseBigArm(command))
						k = true;
					else k = false;
					break;
				case CommandID.DownBigArm:
					if(IsDownBigArm(command))
						i = true;
					else 
						i = false;
					break;
				case CommandID.OpenShovel:
					if(IsOpenShovel(command))
						l = true;
					else l = false;
					break;
				case CommandID.CloseShovel:
					if(IsCloseShovel(command))
						j = true;
					else 
						j = false;
					break;
                case CommandID.RotateGrappleFollowClockwise:
                    if(IsRotateGrappleFollowClockwise(command))
                        isGrappleRotateRight = true;
                    else 
                        isGrappleRotateRight = false;
					break;
                case CommandID.RotateGrappleCounterClockwise:
                    if(IsRotateGrappleCounterClockwise(command))
                        isGrappleRotateLeft = true;
                    else 
                        isGrappleRotateLeft = false;
                    break;
			}
		}
	}

    /// <summary>
    /// Questiones the is press.
    /// </summary>
    /// <returns><c>true</c>, if is press was questioned, <c>false</c> otherwise.</returns>
    /// <param name="command">Command.</param>
    bool IsPress(Command command)
    {
        // Checks the command's own gamepad binding. A button is looked up by name, and an axis
        // counts as pressed by its sign alone, negative below 0 or positive above 0, so even a
        // slight stick offset registers. Any other button type gives false.
        bool result = false;

        if(command.buttonType == ControllerButtonType.Button)
        {
            // A button name that is not recognised maps to KeyCode.None.
            result = Input.GetKey(ConvertButtonJoystick(command.buttonKeyCode));
        }
        else if(command.buttonType == ControllerButtonType.AxisNegative){
            // The axis name goes through ConvertAxis, and the sign tested comes from buttonType,
            // not from the name's suffix. Input.GetAxis throws if the stripped name is not an axis
            // defined in the project's input settings.
            if(Input.GetAxis(ConvertAxis(command.buttonKeyCode)) <0 ){
                result = true;
            }
        }else if(command.buttonType == ControllerButtonType.AxisPositive){
            if(Input.GetAxis(ConvertAxis(command.buttonKeyCode)) > 0 ){
                result = true;
            }
        }

        // A true result here marks the gamepad as the current source even if a keyboard key for
        // the same action is held too, because || then skips the keyboard helper.
        if(result){
            currentInput = KIND_INPUT.GamePad;
        }
        return result;

    }

    /// <summary>
    /// Convert the specified axisCode.
    /// </summary>
    /// <param name="axisCode">Axis code.</param>
    string ConvertAxis(string axisCode)
    {
        // Strips the " positive" or " negative" suffix from names Axis 1 to Axis 28, so "Axis 3
        // negative" becomes "Axis 3". Any other string is returned unchanged and used as the axis
        // name as it is.
        switch(axisCode)
        {
            case "Axis 1 positive":
                axisCode = "Axis 1";
                break;
            case "Axis 1 negative":
                axisCode = "Axis 1";
                break;
            case "Axis 2 positive":
                axisCode = "Axis 2";
                break;
            case "Axis 2 negative":
                axisCode = "Axis 2";
                break;
            case "Axis 3 positive":
                axisCode = "Axis 3";
                break;
            case "Axis 3 negative":
                axisCode = "Axis 3";
                break;
            case "Axis 4 positive":
                axisCode = "Axis 4";
                break;
            case "Axis 4 negative":
                axisCode = "Axis 4";
                break;
            case "Axis 5 positive":
                axisCode = "Axis 5";
                break;
            case "Axis 5 negative":
                axisCode = "Axis 5";
                break;
            case "Axis 6 positive":
                axisCode = "Axis 6";
                break;
            case "Axis 6 negative":
                axisCode = "Axis 6";
                break;
            case "Axis 7 positive":
                axisCode = "Axis 7";
                break;
            case "Axis 7 negative":
                axisCode = "Axis 7";
                break;
            case "Axis 8 positive":
                axisCode = "Axis 8";
                break;
            case "Axis 8 negative":
                axisCode = "Axis 8";
                break;
            case "Axis 9 positive":
                axisCode = "Axis 9";
                break;
            case "Axis 9 negative":
                axisCode = "Axis 9";
                break;
            case "Axis 10 positive":
                axisCode = "Axis 10";
                break;
            case "Axis 10 negative":
                axisCode = "Axis 10";
                break;
            case "Axis 11 positive":
                axisCode = "Axis 11";
                break;
            case "Axis 11 negative":
                axisCode = "Axis 11";
                break;
            case "Axis 12 positive":
                axisCode = "Axis 12";
                break;
            case "Axis 12 negative":
                axisCode = "Axis 12";
                break;
            case "Axis 13 positive":
                axisCode = "Axis 13";
                break;
            case "Axis 13 negative":
                axisCode = "Axis 13";
                break;
            case "Axis 14 positive":
                axisCode = "Axis 14";
                break;
            case "Axis 14 negative":
                axisCode = "Axis 14";
                break;
            case "Axis 15 positive":
                axisCode = "Axis 15";
                break;
            case "Axis 15 negative":
                axisCode = "Axis 15";
                break;
            case "Axis 16 positive":
                axisCode = "Axis 16";
                break;
            case "Axis 16 negative":
                axisCode = "Axis 16";
                break;
            case "Axis 17 positive":
                axisCode = "Axis 17";
                break;
            case "Axis 17 negative":
                axisCode = "Axis 17";
                break;
            case "Axis 18 positive":
                axisCode = "Axis 18";
                break;
            case "Axis 18 negative":
                axisCode = "Axis 18";
                break;
            case "Axis 19 positive":
                axisCode = "Axis 19";
                break;
            case "Axis 19 negative":
                axisCode = "Axis 19";
                break;
            case "Axis 20 positive":
                axisCode = "Axis 20";
                break;
            case "Axis 20 negative":
                axisCode = "Axis 20";
                break;
            case "Axis 21 positive":
                axisCode = "Axis 21";
                break;
            case "Axis 21 negative":
                axisCode = "Axis 21";
                break;
            case "Axis 22 positive":
                axisCode = "Axis 22";
                break;
            case "Axis 22 negative":
                axisCode = "Axis 22";
                break;
            case "Axis 23 positive":
                axisCode = "Axis 23";
                break;
            case "Axis 23 negative":
                axisCode = "Axis 23";
                break;
            case "Axis 24 positive":
                axisCode = "Axis 24";
                break;
            case "Axis 24 negative":
                axisCode = "Axis 24";
                break;
            case "Axis 25 positive":
                axisCode = "Axis 25";
                break;
            case "Axis 25 negative":
                axisCode = "Axis 25";
                break;
            case "Axis 26 positive":
                axisCode = "Axis 26";
                break;
            case "Axis 26 negative":
                axisCode = "Axis 26";
                break;
            case "Axis 27 positive":
                axisCode = "Axis 27";
                break;
            case "Axis 27 negative":
                axisCode = "Axis 27";
                break;
            case "Axis 28 positive":
                axisCode = "Axis 28";
                break;
            case "Axis 28 negative":
                axisCode = "Axis 28";
                break;
        }
        return axisCode;
    }

    /// <summary>
    /// Converts the button joystick.
    /// </summary>
    /// <returns>The button joystick.</returns>
    /// <param name="keycode">Keycode.</param>
    KeyCode ConvertButtonJoystick(string keycode)
    {
        // Maps "Button 0 Pressed" to "Button 19 Pressed" onto the matching JoystickButton KeyCode,
        // which reads that button on any joystick; other names stay KeyCode.None.
        KeyCode result = KeyCode.None;
        switch(keycode)
        {
            case "Button 0 Pressed":
                result = KeyCode.JoystickButton0;
                break;
            case "Button 1 Pressed":
                result = KeyCode.JoystickButton1;
                break;
            case "Button 2 Pressed":
                result = KeyCode.JoystickButton2;
                break;
            case "Button 3 Pressed":
                result = KeyCode.JoystickButton3;
                break;
            case "Button 4 Pressed":
                result = KeyCode.JoystickButton4;
                break;
            case "Button 5 Pressed":
                result = KeyCode.JoystickButton5;
                break;
            case "Button 6 Pressed":
                result = KeyCode.JoystickButton6;
                break;
            case "Button 7 Pressed":
                result = KeyCode.JoystickButton7;
                break;
            case "Button 8 Pressed":
                result = KeyCode.JoystickButton8;
                break;
            case "Button 9 Pressed":
                result = KeyCode.JoystickButton9;
                break;
            case "Button 10 Pressed":
                result = KeyCode.JoystickButton10;
                break;
            case "Button 11 Pressed":
                result = KeyCode.JoystickButton11;
                break;
            case "Button 12 Pressed":
                result = KeyCode.JoystickButton12;
                break;
            case "Button 13 Pressed":
                result = KeyCode.JoystickButton13;
                break;
            case "Button 14 Pressed":
                result = KeyCode.JoystickButton14;
                break;
            case "Button 15 Pressed":
                result = KeyCode.JoystickButton15;
                break;
            case "Button 16 Pressed":
                result = KeyCode.JoystickButton16;
                break;
            case "Button 17 Pressed":
                result = KeyCode.JoystickButton17;
                break;
            case "Button 18 Pressed":
                result = KeyCode.JoystickButton18;
                break;
            case "Button 19 Pressed":
                result = KeyCode.JoystickButton19;
                break;
        }
        return result;
    }

    bool IsDriveLeftBackWheel(Command command)
    {
        // The binding is tested first and short-circuits, so the keyboard helper, which would set
        // currentInput, runs only when the binding is not pressed. The virtual buttons are plain
        // flags and leave currentInput unchanged.
        return IsPress(command) || keyboardF() || virtualL2;
    }

    bool IsDriveLeftFrontWheel(Command command)
    {
        return IsPress(command) || keyboardR() || virtualL1;
    }

    bool IsDriveRightBackWheel(Command command)
    {
        return IsPress(command) || keyboardH() || virtualR2;
    }

    bool IsDriveRightFrontWheel(Command command)
    {
        return IsPress(command) || keyboardY() || virtualR1;
    }

    bool IsRotateRight(Command command)
    {
        // Swing right answers to the binding, W, and the left stick pushed up; swing left answers
        // to S and the left stick pushed down.
        return IsPress(command) || keyboardW() || virtualW();
    }

    bool IsRotateLeft(Command command)
    {
        return IsPress(command) || keyboardS() || virtualS();
    }

    bool IsOpenSmallArm(Command command)
    {
        // The small arm pairs keyboard D with the stick pushed left, and keyboard A with the stick
        // pushed right.
        return IsPress(command) || keyboardD() || virtualA();
    }

    bool IsCloseSmallArm(Command command)
    {
        return IsPress(command) || keyboardA() || virtualD();
    }

    bool IsRiseBigArm(Command command)
    {
        return IsPress(command) || keyboardK() || virtualK();
    }

    bool IsDownBigArm(Command command)
    {
        return IsPress(command) || keyboardI() || virtualI();
    }

    bool IsOpenShovel(Command command)
    {
        // The shovel opens on L or the right stick pushed right, and closes on J or the right
        // stick pushed left.
        return IsPress(command) || keyboardL() || virtualL();
    }

    bool IsCloseShovel(Command command)
    { 
        return IsPress(command) || keyboardJ() || virtualJ();
    }

    bool IsRotateGrappleFollowClockwise(Command command){
        return IsPress(command) || keyboardGrappleRotateRight() || virtualGrappleRotateRight;
    }

    bool IsRotateGrappleCounterClockwise(Command command){
        return IsPress(command) || keyboardGrappleRotateLeft() || virtualGrappleRotateLeft;
    }

    #endregion

    #region MOTION ANIMATION
    /// <summary>
    /// Parameters are positional: left forward, back, right, left, then right forward, left, back,
    /// right. UpdateMotionState passes different flags into the left-lever slots depending on the
    /// input source.
    /// </summary>
    void MotionLeverUpdateState(bool _isLeftForward, bool _isLeftBack, bool _isLeftRight, bool _isLeftLeft,
                                bool _isRightForward, bool _isRightLeft, bool _isRightBack, bool _isRightRight)
    {
        // Reads each lever layer's normalized time first, so the per-lever decisions below see
        // this frame's positions.
        CheckMotionLeverAnimatorState();
        MotionRightLeverBack(_isRightBack);
        MotionRightLeverForward(_isRightForward);
        MotionRightLeverLeft(_isRightLeft);
        MotionRightLeverRight(_isRightRight);

        MotionLeftLeverBack(_isLeftBack);
        MotionLeftLeverLeft(_isLeftLeft);
        MotionLeftLeverRight(_isLeftRight);
        MotionLeftLeverForward(_isLeftForward);
    }

    /// <summary>
    /// Animates the four drive levers from the tread flags; UpdateDriveState calls it before its
    /// gates.
    /// </summary>
    void DriveLeverUpdateState(bool _isPressForRight, bool _isPressBackRight,
                               bool _isPressForLeft, bool _isPressBackLeft)
    {
        CheckDriveLeverAnimatorState();
        SetMotionRightForward(_isPressForRight);
        SetMotionRightBack(_isPressBackRight);
        SetMotionLeftForward(_isPressForLeft);
        SetMotionLeftBack(_isPressBackLeft);
    }

    #region DRIVE ANIMATION
    void SetMotionRightForward(bool _isPressY)
    {
        // A lever's position is its clip's normalized time. Speed 1 plays it toward 1 while
        // pressed, speed -1 plays it back while the time is above 0 and either the flag or the key
        // is off, and 0 holds it still.
        if (rightDriveLeverForwardTime < 1)
        {
            // Y is read directly as well as through the flag, so holding Y moves the lever even
            // when no Y-bound command set the flag this frame.
            if (_isPressY || Input.GetKey(KeyCode.Y))
            {
                anim.SetFloat("RightMoveLeverForwardSpeed", 1);
                return;
            }
        }
        if (rightDriveLeverForwardTime > 0)
        {
            if (!_isPressY || !Input.GetKey(KeyCode.Y))
            {
                anim.SetFloat("RightMoveLeverForwardSpeed", -1);
                return;
            }
        }
        anim.SetFloat("RightMoveLeverForwardSpeed", 0);
    }

    void SetMotionRightBack(bool _isPressH)
    {
        if (rightDriveLeverBackTime < 1)
        {
            if (_isPressH || Input.GetKey(KeyCode.H))
            {
                anim.SetFloat("RightMoveLeverBackSpeed", 1);
                return;
            }
        }
        if (rightDriveLeverBackTime > 0)
        {
            if (!_isPressH || !Input.GetKey(KeyCode.H))
            {
                anim.SetFloat("RightMoveLeverBackSpeed", -1);
                return;
            }
        }
        anim.SetFloat("RightMoveLeverBackSpeed", 0);
    }

    void SetMotionLeftForward(bool _isPressR)
    {
        if (leftDriveLeverForwardTime < 1)
        {
            if (_isPressR || Input.GetKey(KeyCode.R))
            {
                anim.SetFloat("LeftMoveLeverForwardSpeed", 1);
                return;
            }
        }
        if (leftDriveLeverForwardTime > 0)
        {
            if (!_isPressR || !Input.GetKey(KeyCode.R))
            {
                anim.SetFloat("LeftMoveLeverForwardSpeed", -1);
                return;
            }
        }
        anim.SetFloat("LeftMoveLeverForwardSpeed", 0);
    }

    void SetMotionLeftBack(bool _isPressF)
    {
        if (leftDriveLeverBackTime < 1)
        {
            if (_isPressF || Input.GetKey(KeyCode.F))
            {
                anim.SetFloat("LeftMoveLeverBackSpeed", 1);
                return;
            }
        }
        if (leftDriveLeverBackTime > 0)
        {
            if (!_isPressF || !Input.GetKey(KeyCode.F))
            {
                anim.SetFloat("LeftMoveLeverBackSpeed", -1);
                return;
            }
        }
        anim.SetFloat("LeftMoveLeverBackSpeed", 0);
    }

    void CheckDriveLeverAnimatorState()
    {
        // Layer indexes are looked up by name every frame; GetLayerIndex returns -1 for a name the
        // Animator does not have.
        rightDriveLeverForwardState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("RightMoveLeverForward"));
        rightDriveLeverBackState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("RightMoveLeverBack"));
        leftDriveLeverForwardState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("LeftMoveLeverForward"));
        leftDriveLeverBackState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("LeftMoveLeverBack"));
        rightDriveLeverForwardTime = rightDriveLeverForwardState.normalizedTime;
        rightDriveLeverBackTime = rightDriveLeverBackState.normalizedTime;
        leftDriveLeverForwardTime = leftDriveLeverForwardState.normalizedTime;
        leftDriveLeverBackTime = leftDriveLeverBackState.normalizedTime;
    }
    #endregion

    #region ANIMATION FIELD

    /// <summary>
    /// Per-layer state and normalized time, refreshed each frame by the Check*AnimatorState methods
    /// and used as lever and arm positions: 0 at a clip's start and 1 at its end.
    /// </summary>
    AnimatorStateInfo rightLeverForwardState, rightLeverBackState, rightLeverLeftState, rightLeverRightState;
    AnimatorStateInfo leftLeverForwardState, leftLeverBackState, leftLeverLeftState, leftLeverRightState;
    AnimatorStateInfo rightDriveLeverForwardState, rightDriveLeverBackState;
    AnimatorStateInfo leftDriveLeverForwardState, leftDriveLeverBackState;

    float rightLeverForwardTime;
    float rightLeverBackTime;
    float rightLeverLeftTime;
    float rightLeverRightTime;
    float leftLeverForwardTime;
    float leftLeverBackTime;
    float leftLeverLeftTime;
    float leftLeverRightTime;
    float rightDriveLeverForwardTime;
    float rightDriveLeverBackTime;
    float leftDriveLeverForwardTime;
    float leftDriveLeverBackTime;
    private const float RANGE = 70;



    private const int MAXCOUNTSHOVEL = 10;
    private const int MINCOUNTSHOVEL = -20;
    /// <summary>
    /// shovelCount starts at MAXCOUNTSHOVEL. MINCOUNTSHOVEL and RANGE are not used.
    /// </summary>
    private int shovelCount = MAXCOUNTSHOVEL;

    /// <summary>
    /// Set by the Motion* steps while their control acts, and read by IsYumboWorking so sound keeps
    /// the current clip. When canWorking is false the Motion* steps are skipped and these flags
    /// keep their last values.
    /// </summary>
    bool isPressWorS = false;
    bool isPressAorD = false;
    bool isPressIorK = false;
    bool isPressJorL = false;

    /// <summary>
    /// True after a frame whose last moving part was the small or big arm. UpdateSoundState reads
    /// it to decide whether to go to idle without checking the current clip.
    /// </summary>
    bool isArmMotion = false;

    #endregion


    /// <summary>
    /// The lever moves toward its end (speed 1) when the action flag is set or K is held without I.
    /// It returns (speed -1) while above its start when either the flag or the K key is off, and
    /// holds still (0) otherwise. The other motion levers follow the same pattern with their own
    /// keys.
    /// </summary>
    void MotionRightLeverBack(bool _isPressK)
    {
        if (rightLeverBackTime < 1)
        {
            if (_isPressK || !Input.GetKey(KeyCode.I) && Input.GetKey(KeyCode.K))
            {
                anim.SetFloat("RightLeverBackSpeed", 1);
                return;
            }
        }
        if (rightLeverBackTime > 0)
        {
            if (!_isPressK || !Input.GetKey(KeyCode.K))
            {
                anim.SetFloat("RightLeverBackSpeed", -1);
                return;
            }
        }
        anim.SetFloat("RightLeverBackSpeed", 0);
    }

    void MotionRightLeverForward(bool _isPressI)
    {
        if (rightLeverForwardTime < 1)
        {
            if (_isPressI || Input.GetKey(KeyCode.I) && !Input.GetKey(KeyCode.K))
            {
                anim.SetFloat("RightLeverForwardSpeed", 1);
                return;
            }
        }
        if (rightLeverForwardTime > 0)
        {
            if (!_isPressI || !Input.GetKey(KeyCode.I))
            {
                anim.SetFloat("RightLeverForwardSpeed", -1);
                return;
            }
        }
        anim.SetFloat("RightLeverForwardSpeed", 0);
    }

    void MotionRightLeverLeft(bool _isPressJ)
    {
        if (rightLeverLeftTime < 1)
        {
            if (_isPressJ || Input.GetKey(KeyCode.J) && !Input.GetKey(KeyCode.L))
            {
                anim.SetFloat("RightLeverLeftSpeed", 1);
                return;
            }
        }
        if (rightLeverLeftTime > 0)
        {
            if (!_isPressJ || !Input.GetKey(KeyCode.J))
            {
                anim.SetFloat("RightLeverLeftSpeed", -1);
                return;
            }
        }
        anim.SetFloat("RightLeverLeftSpeed", 0);
    }

    void MotionRightLeverRight(bool _isPressL)
    {
        if (rightLeverRightTime < 1)
        {
            if (_isPressL || !Input.GetKey(KeyCode.J) && Input.GetKey(KeyCode.L))
            {
                anim.SetFloat("RightLeverRightSpeed", 1);
                return;
            }
        }
        if (rightLeverRightTime > 0)
        {
            if (!_isPressL || !Input.GetKey(KeyCode.L))
            {
                anim.SetFloat("RightLeverRightSpeed", -1);
                return;
            }
        }
        anim.SetFloat("RightLeverRightSpeed", 0);
    }

    void MotionLeftLeverForward(bool _isPressW)
    {
        if (leftLeverForwardTime < 1)
        {
            if (_isPressW || Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.S))
            {
                anim.SetFloat("LeftLeverForwardSpeed", 1);
                return;
            }
        }
        if (leftLeverForwardTime > 0)
        {
            if (!_isPressW || !Input.GetKey(KeyCode.W))
            {
                anim.SetFloat("LeftLeverForwardSpeed", -1);
                return;
            }
        }
        anim.SetFloat("LeftLeverForwardSpeed", 0);
    }

    void MotionLeftLeverBack(bool _isPressS)
    {
        if (leftLeverBackTime < 1)
        {
            if (_isPressS || !Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.S))
            {
                anim.SetFloat("LeftLeverBackSpeed", 1);
                return;
            }
        }
        if (leftLeverBackTime > 0)
        {
            if (!_isPressS || !Input.GetKey(KeyCode.S))
            {
                anim.SetFloat("LeftLeverBackSpeed", -1);
                return;
            }
        }
        anim.SetFloat("LeftLeverBackSpeed", 0);
    }

    void MotionLeftLeverLeft(bool _isPressA)
    {
        if (leftLeverLeftTime < 1)
        {
            if (_isPressA || Input.GetKey(KeyCode.A) && !Input.GetKey(KeyCode.D))
            {
                anim.SetFloat("LeftLeverLeftSpeed", 1);
                return;
            }
        }
        if (leftLeverLeftTime > 0)
        {
            if (!_isPressA || !Input.GetKey(KeyCode.A))
            {
                anim.SetFloat("LeftLeverLeftSpeed", -1);
                return;
            }
        }
        anim.SetFloat("LeftLeverLeftSpeed", 0);
    }

    void MotionLeftLeverRight(bool _isPressD)
    {
        if (leftLeverRightTime < 1)
        {
            if (_isPressD || !Input.GetKey(KeyCode.A) && Input.GetKey(KeyCode.D))
            {
                anim.SetFloat("LeftLeverRightSpeed", 1);
                return;
            }
        }
        if (leftLeverRightTime > 0)
        {
            if (!_isPressD || !Input.GetKey(KeyCode.D))
            {
                anim.SetFloat("LeftLeverRightSpeed", -1);
                return;
            }
        }
        anim.SetFloat("LeftLeverRightSpeed", 0);
    }

    void CheckMotionLeverAnimatorState()
    {
        rightLeverForwardState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("RightLeverForward"));
        rightLeverBackState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("RightLeverBack"));
        rightLeverLeftState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("RightLeverLeft"));
        rightLeverRightState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("RightLeverRight"));
        leftLeverForwardState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("LeftLeverForward"));
        leftLeverBackState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("LeftLeverBack"));
        leftLeverLeftState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("LeftLeverLeft"));
        leftLeverRightState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("LeftLeverRight"));
        rightLeverForwardTime = rightLeverForwardState.normalizedTime;
        rightLeverBackTime = rightLeverBackState.normalizedTime;
        rightLeverLeftTime = rightLeverLeftState.normalizedTime;
        rightLeverRightTime = rightLeverRightState.normalizedTime;
        leftLeverForwardTime = leftLeverForwardState.normalizedTime;
        leftLeverBackTime = leftLeverBackState.normalizedTime;
        leftLeverLeftTime = leftLeverLeftState.normalizedTime;
        leftLeverRightTime = leftLeverRightState.normalizedTime;
    }
    #endregion

    #region MOTION 
	/// <summary>
	/// Factor applied together with the user setting in ChangeMotionSpeed; the big arm at setting 1
	/// gets 0.3 × 6 × 1 = 1.8.
	/// </summary>
	private const float default_multiply_MotionSpeed = 6.0f;
    void StartMotionState()
    {
        // Motion speed settings are applied once, at start.
        ApplyYumboMotionSpeed();   
    }

    void UpdateMotionState()
    {
        // Arm layer times are read before any Motion* step, so their end checks use this frame's
        // positions.
        CheckMotionAnimatorState();
        // With a gamepad in the JIS pattern, the left lever goes forward for d, back for a, right
        // for w and left for s; otherwise it goes forward for w, back for s, right for a and left
        // for d. The right lever uses i, j, k and l the same way in both cases.
        if(currentInput == KIND_INPUT.GamePad
           && Singleton<ConfigControllerSetting>.Instance.selectedPattern.patternID == PatternLayerID.JIS)
        {
            MotionLeverUpdateState(d, a, w, s, i, j, k, l);
        }
        else
        {
            MotionLeverUpdateState(w, s, a, d, i, j, k, l);
        }
            
        //Bug controller virtual in pattern 2 reverse. Need special fix
        if(currentInput == KIND_INPUT.VirtualKeyBoard){
            // Runs after the levers were animated from the unswapped flags but before the Motion*
            // steps, so in the JIS pattern the machine moves by the swapped flags. Flags that
            // UpdateCustomInput rewrites are swapped afresh each frame.
            SettingPattern();
        }

        // When work is disabled, every layer speed parameter listed here is zeroed and the Motion*
        // steps are skipped.
        if(!canWorking)
        {
            anim.SetFloat("RotateSpeed", 0);
            anim.SetFloat("SmallArmSpeed", 0);
            anim.SetFloat("BigArmSpeed", 0);
            anim.SetFloat("ShovelSpeed", 0);
			anim.SetFloat("NewGrappleSpeed", 0);
			anim.SetFloat("GrappleRotateSpeed", 0);
            return;
        }


        // Shovel and grapple share isPressJorL and the J/L input, so both run in the same frame.
        // The flag stays set while either of them moves.
        MotionRotateYumbo();
        // isArmMotion ends as the value written by the last step that moved. The swing, shovel and
        // grapple clear it, and the small and big arm set it, so swinging while raising the big
        // arm leaves it true. A frame where nothing moves keeps the value from DriveMove or the
        // previous frame.
        MotionSmallArm();
        MotionBigArm();
        MotionShovel();
        MotionRotateGrapple();
        MotionGraple();
    }

    /// <summary>
    /// Setting pattern 2 fix animatino reverse problem
    /// </summary>
    void SettingPattern(){
        // In the JIS pattern the four left-side flags rotate: swing left takes the open-small-arm
        // input, swing right takes close, close takes the old swing-left and open takes the old
        // swing-right. So the virtual stick pushed up (w) ends up opening the small arm (d).
        if(pattern == "patternJIS")
        {
            // The originals are copied first because s and w are overwritten before a and d are
            // assigned from them.
            bool oldS = s;
            bool oldW = w;

            s = d;
            w = a;
            a = oldS;
            d = oldW;
        }
    }
    /// <summary>
    /// Selects the flag swap for virtual input. It is set from PlayerPrefs in Start or by
    /// ChangePattern, which does not save it.
    /// </summary>
    [HideInInspector]
    public string pattern = "patternJIS";
    public void ChangePattern(string _pattern){
        pattern = _pattern;
    }

	/// <summary>
	/// When true, closing of the shovel and grapple is blocked; opening is still allowed.
	/// </summary>
	bool isGrappleStop;

	public void ChangeGrappleStop(bool isStop)
	{
		isGrappleStop = isStop;
	}

	public bool IsGrappleStop()
	{
		return isGrappleStop;
	}

	/// <summary>
	/// Set by the last opening or closing of the shovel or grapple, and left unchanged while
	/// neither moves.
	/// </summary>
	bool isGrappleOpen;

	public bool getGrappleOpenStatus()
	{
		return isGrappleOpen;
	}

	#region change Speed
	/// <summary>
	/// The upper-case fields are the working Animator speeds, rewritten by ChangeMotionSpeed from
	/// the lower-case base values, so repeated setting changes do not compound.
	/// </summary>
	private float ROTATE_SPEED = 0.14f;
	private float rotate_speed = 0.14f;

	private float SMALL_ARM_SPEED = 0.5f;
	private float small_arm_speed = 0.5f;

	private float BIG_ARM_SPEED = 0.3f;
	private float big_arm_speed = 0.3f;

	private float SHOVEL_SPEED = 0.5f;
	private float shovel_speed = 0.5f;

	private float GRAPPLE_SPEED = 1f;
	private float grapple_speed = 1f;

	private float GRAPPLE_ROTATE_SPEED = 0.4f;
	private float graple_rotate_speed = 0.4f;

    
    /// <summary>
    /// Sets the working big-arm speed directly, without the floor or multiplier; the next
    /// ChangeMotionSpeed for the big arm replaces it.
    /// </summary>
    public void changeBigArmSpeed(float _speed){
        BIG_ARM_SPEED = _speed;
    }

    /// <summary>
    /// When false, lowering the big arm is blocked; raising is unaffected.
    /// </summary>
    private bool canDownBigArm = true;
    public void changeCanDownBigArm(bool _canDown){
        canDownBigArm = _canDown;
    }

    /// <summary>
    /// Changes the speed of the motion.
    /// </summary>
	public void ChangeMotionSpeed(YUMBO_SPEED speed_kind, float multiplySpeed)
	{
        // 最低速度制限
        if(multiplySpeed < 0.2f){
            // A setting of 0.1, for example, becomes 0.2, giving the big arm 0.3 × 6 × 0.2 = 0.36.
            multiplySpeed = 0.2f;
        }
		// Only the six motion kinds have a case. Any other kind, such as the move-speed entry
		// passed on by ApplyYumboMotionSpeed, changes nothing.
		switch(speed_kind)
		{
			case YUMBO_SPEED.BIG_ARM_SPEED:
                BIG_ARM_SPEED = big_arm_speed * default_multiply_MotionSpeed * multiplySpeed;
				break;
			case YUMBO_SPEED.SMALL_ARM_SPEED:
                SMALL_ARM_SPEED = small_arm_speed * default_multiply_MotionSpeed * multiplySpeed;
				break;
			case YUMBO_SPEED.ROTATE_SPEED:
                ROTATE_SPEED = rotate_speed * default_multiply_MotionSpeed * multiplySpeed;
				break;
			case YUMBO_SPEED.SHOVEL_SPEED:
                SHOVEL_SPEED = shovel_speed * default_multiply_MotionSpeed * multiplySpeed;
				break;
			case YUMBO_SPEED.GRAPPLE_SPEED:
                GRAPPLE_SPEED = grapple_speed * default_multiply_MotionSpeed * multiplySpeed;
				break;
			case YUMBO_SPEED.GRAPPLE_ROTATE_SPEED:
                GRAPPLE_ROTATE_SPEED = graple_rotate_speed * default_multiply_MotionSpeed * multiplySpeed;
				break;

		}
	}

    /// <summary>
    /// Rescales four motions by their stored setting times percent and leaves the swing and shovel
    /// speeds alone. Setting 1 and percent 0.5 gives the big arm 0.3 × 6 × 0.5 = 0.9, and any
    /// product below 0.2 is floored.
    /// </summary>
    public void ChangeMotionsSpeed(float percent){
        ChangeMotionSpeed(YUMBO_SPEED.BIG_ARM_SPEED, Singleton<SettingConfig>.Instance.GetSettingValue(YUMBO_SPEED.BIG_ARM_SPEED) * percent);
        ChangeMotionSpeed(YUMBO_SPEED.SMALL_ARM_SPEED, Singleton<SettingConfig>.Instance.GetSettingValue(YUMBO_SPEED.SMALL_ARM_SPEED) * percent);
        ChangeMotionSpeed(YUMBO_SPEED.GRAPPLE_ROTATE_SPEED, Singleton<SettingConfig>.Instance.GetSettingValue(YUMBO_SPEED.GRAPPLE_ROTATE_SPEED) * percent);
        ChangeMotionSpeed(YUMBO_SPEED.GRAPPLE_SPEED, Singleton<SettingConfig>.Instance.GetSettingValue(YUMBO_SPEED.GRAPPLE_SPEED) * percent);
    }
	#endregion

	#region WINCH
	/// <summary>
	/// Sets the motion rotate yumbo.
	/// </summary>
	private void MotionRotateYumbo()
	{
        // Unlike the arms, the swing has no end-of-clip limit, so it keeps turning while held.
        // Right takes precedence when both flags are set.
        if(IsRotatingRightYumbo() && CanRotating)
		{
            isArmMotion = false;
            // Clip 0 at priority 2, shared by the swing and both arms.
            SoundPriority(2,0);
			// The sign of RotateSpeed picks the direction: negative for right, positive for left.
			anim.SetFloat("RotateSpeed", -ROTATE_SPEED);
            isPressWorS = true;
		}

        else if(IsRotatingLeftYumbo() && CanRotating)
		{
            isArmMotion = false;
            isPressWorS = true;
            SoundPriority(2,0);
			anim.SetFloat("RotateSpeed", ROTATE_SPEED);
		}
		else
		{
            isPressWorS = false;
			anim.SetFloat("RotateSpeed", 0);
		}
	}

	/// <summary>
	/// Sets the motion small arm.
	/// </summary>
	private void MotionSmallArm()
	{
        // Opening plays the small-arm layer forward and is allowed until its normalized time
        // reaches 1; closing plays it backward until 0, so the clip's ends are the arm's limits.
        if(IsOpeningSmallArm())
		{
            isArmMotion = true;
            isPressAorD = true;
            SoundPriority(2,0);
			// SmallArmPosition is set to 1 on each move, which keeps it within the 0 to 2 bounds
			// that the small-arm tests check.
			anim.SetInteger("SmallArmPosition", 1);
			anim.SetFloat("SmallArmSpeed", SMALL_ARM_SPEED);
		}

        else if(IsClosingSmallArm())
		{
            isArmMotion = true;
            isPressAorD = true;
            SoundPriority(2,0);
			anim.SetInteger("SmallArmPosition", 1);
			anim.SetFloat("SmallArmSpeed", -SMALL_ARM_SPEED);
		}
		else
		{
            isPressAorD = false;
			anim.SetFloat("SmallArmSpeed", 0);
		}
	}

	/// <summary>
	/// Sets the motion big arm.
	/// </summary>
	private void MotionBigArm()
	{
        // Lowering plays the big-arm layer backward toward 0, and raising plays it forward toward
        // 1. Lowering also needs canDownBigArm and the body to be within the MAX__HIGH_YUMBO
        // height limit.
        if(IsLettingingBigArmDown())
		{
            isArmMotion = true;
			SoundPriority(2,0);
            isPressIorK = true;
			anim.SetInteger("BigArmPosition", 1);
			anim.SetFloat("BigArmSpeed", -BIG_ARM_SPEED);
		}

        else if(IsRaisingBigArm())
		{
            isArmMotion = true;
            isPressIorK = true;
            SoundPriority(2,0);
			anim.SetInteger("BigArmPosition", 1);
			anim.SetFloat("BigArmSpeed", BIG_ARM_SPEED);
		}
		else
		{
            isPressIorK = false;
			anim.SetFloat("BigArmSpeed", 0);
		}
	}

	/// <summary>
	/// Sets the motion shovel.
	/// </summary>
	private void MotionShovel()
	{
		// Closing takes precedence when both the open and close flags are set. Closing plays the
		// shovel layer backward with clip 4 at priority 4, opening plays it forward with clip 2,
		// and each sets isGrappleOpen to match.
		if(IsClosingShovel())
		{
            isArmMotion = false;
            isPressJorL = true;
            SoundPriority(4,4);
			anim.SetInteger("ShovelPosition", 1);
			anim.SetFloat("ShovelSpeed", -SHOVEL_SPEED);
			isGrappleOpen = false;
		}
		else if(IsOpeningShovel())
		{
            isArmMotion = false;
            isPressJorL = true;
            SoundPriority(4,2);
			anim.SetInteger("ShovelPosition", 1);
			anim.SetFloat("ShovelSpeed", SHOVEL_SPEED);
			isGrappleOpen = true;
		}
		else
		{
            if(isPressJorL && !IsClosingGraple() && !IsOpeningGraple())
            {
                // The sound stops only on the frame the key is released, unless the grapple goes on
                // moving. isPressJorL is true only if a press was seen last frame.
                StopSound();
            }
            // Cleared here; MotionGraple may set it again later in the same frame.
            isPressJorL = false;
			anim.SetFloat("ShovelSpeed", 0);
		}
	}

	/// <summary>
	/// Sets the motion graple.
	/// </summary>
	private void MotionGraple()
	{
		// Uses the same j and l flags and the same ShovelPosition integer as the shovel, but the
		// grapple layer's own normalized time, so shovel and grapple move together and each stops
		// at its own clip end. Both GrappleSpeed and NewGrappleSpeed are written.
		if(IsClosingGraple())
		{
            isArmMotion = false;
            isPressJorL = true;
            SoundPriority(4,4);
			anim.SetFloat("GrappleSpeed", -GRAPPLE_SPEED);
			anim.SetFloat("NewGrappleSpeed", -GRAPPLE_SPEED);
			isGrappleOpen = false;
		}
		else if(IsOpeningGraple())
		{
            isArmMotion = false;
            isPressJorL = true;
            SoundPriority(4,2);
			anim.SetFloat("NewGrappleSpeed", GRAPPLE_SPEED);
			anim.SetFloat("GrappleSpeed", GRAPPLE_SPEED);
			isGrappleOpen = true;
		}
		else
		{
            if(isPressJorL && !IsClosingShovel() && !IsOpeningShovel())
            {
                // MotionShovel ran first this frame and left isPressJorL set only while the shovel
                // moves, so a moving shovel keeps its sound and flag here.
                StopSound();
            }
            // &= keeps the flag only if the shovel is moving this frame; a false flag stays false.
            isPressJorL &= IsClosingShovel() || IsOpeningShovel();
			anim.SetFloat("GrappleSpeed", 0);
			anim.SetFloat("NewGrappleSpeed", 0);
		}
	}

	/// <summary>
	/// Sets the motion rotate grapple.
	/// </summary>
	private void MotionRotateGrapple()
	{
		
		// No limit or permission applies here; right takes precedence over left.
		if(IsRotatingRightGrapple())
		{
			SoundPriority(4,2);
			anim.SetFloat("GrappleRotateSpeed", -GRAPPLE_ROTATE_SPEED);
		}
		else if(IsRotatingLeftGrapple())
		{
			SoundPriority(4,2);
			anim.SetFloat("GrappleRotateSpeed", GRAPPLE_ROTATE_SPEED);
		}
		else
		{
			// A nonzero parameter means the grapple rotated last frame, so the sound is stopped
			// once, on the frame the rotation input ends.
			if(anim.GetFloat("GrappleRotateSpeed") != 0)
            {
                StopSound();
            }
            anim.SetFloat("GrappleRotateSpeed", 0);
		}
	}
	#endregion

	#region ANIMATION MOTION

	AnimatorStateInfo bigState;
	AnimatorStateInfo smallState;
	AnimatorStateInfo shovelState;
	AnimatorStateInfo grapleState;


	float tmp;
	float bigTime;
	float smallTime;
	float shovelTime;
	float grapleTime;
	#endregion

	/// <summary>
	/// Checks the motion animator state.
	/// </summary>
	private void CheckMotionAnimatorState()
	{
		// The grapple time comes from the "GrappleOpen" layer; the other times come from layers
		// named after their part.
		bigState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("BigArm"));
		smallState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("SmallArm"));
		shovelState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("Shovel"));
		grapleState = anim.GetCurrentAnimatorStateInfo(anim.GetLayerIndex("GrappleOpen"));

		bigTime = bigState.normalizedTime;
		smallTime = smallState.normalizedTime;
		shovelTime = shovelState.normalizedTime;
		grapleTime = grapleState.normalizedTime;
	}

	/// <summary>
	/// Changes the speed of the blocks.
	/// </summary>
	void ApplyYumboMotionSpeed()
	{
		// Every YUMBO_SPEED entry is passed on with its kind cast to the enum, and
		// ChangeMotionSpeed ignores kinds it has no case for.
		foreach(Setting.SettingValue item in Singleton<SettingConfig>.Instance.listSetting){
			if(item.settingID == Setting.SettingID.YUMBO_SPEED)
                ChangeMotionSpeed((YUMBO_SPEED)item.kindSettingID, item.value);
		}
	}
	/// <summary>
	/// Determines whether this instance is rotating right yumbo.
	/// </summary>
	/// <returns><c>true</c> if this instance is rotating right yumbo; otherwise, <c>false</c>.</returns>
	private bool IsRotatingRightYumbo()
	{
        if(w && canW)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is rotating left yumbo.
	/// </summary>
	/// <returns><c>true</c> if this instance is rotating left yumbo; otherwise, <c>false</c>.</returns>
	private bool IsRotatingLeftYumbo()
	{
        if(s && canS)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is opening small arm.
	/// </summary>
	/// <returns><c>true</c> if this instance is opening small arm; otherwise, <c>false</c>.</returns>
	private bool IsOpeningSmallArm()
	{
		// A normalized time below 1 means the opening clip has room left: at 0.98 the arm still
		// opens, while at 1.0 it stops even with d held.
		if(smallTime < 1 && anim.GetInteger("SmallArmPosition") <=2 && d && canD)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is closing small arm.
	/// </summary>
	/// <returns><c>true</c> if this instance is closing small arm; otherwise, <c>false</c>.</returns>
	private bool IsClosingSmallArm()
	{
		if(smallTime > 0 && anim.GetInteger("SmallArmPosition") >= 0 && a && canA)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is lettinging big arm down.
	/// </summary>
	/// <returns><c>true</c> if this instance is lettinging big arm down; otherwise, <c>false</c>.</returns>
	private bool IsLettingingBigArmDown()
	{
        // Lowering is refused if any height point is more than MAX__HIGH_YUMBO above the terrain.
        // Setting that field to 0.1 or less turns the check off, because IsYumboTooHigh then
        // returns false.
        if(canDownBigArm && bigTime > 0 && !IsYumboTooHigh(MAX__HIGH_YUMBO) && anim.GetInteger("BigArmPosition") >= 0 && i && canI)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is raising big arm.
	/// </summary>
	/// <returns><c>true</c> if this instance is raising big arm; otherwise, <c>false</c>.</returns>
	private bool IsRaisingBigArm()
	{
		if(bigTime < 1 && anim.GetInteger("BigArmPosition") <=2 && k && canK)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is closing shovel.
	/// </summary>
	/// <returns><c>true</c> if this instance is closing shovel; otherwise, <c>false</c>.</returns>
	private bool IsClosingShovel()
	{
		// isGrappleStop blocks only closing; IsOpeningShovel has no such check.
		if(!isGrappleStop && shovelTime > 0 && anim.GetInteger("ShovelPosition") >= 0 && j && canJ)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is opening shovel.
	/// </summary>
	/// <returns><c>true</c> if this instance is opening shovel; otherwise, <c>false</c>.</returns>
	private bool IsOpeningShovel()
	{
		if(shovelTime < 1 && anim.GetInteger("ShovelPosition") <=2 && l && canL)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is closing graple.
	/// </summary>
	/// <returns><c>true</c> if this instance is closing graple; otherwise, <c>false</c>.</returns>
	private bool IsClosingGraple()
	{
		// Uses the same ShovelPosition integer as the shovel, but the grapple layer's time.
		if(!isGrappleStop && grapleTime > 0 && anim.GetInteger("ShovelPosition") >= 0 && j && canJ)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is opening graple.
	/// </summary>
	/// <returns><c>true</c> if this instance is opening graple; otherwise, <c>false</c>.</returns>
	private bool IsOpeningGraple()
	{
		if(grapleTime < 1 && anim.GetInteger("ShovelPosition") <=2 && l && canL)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Determines whether this instance is rotating right grapple.
	/// </summary>
	/// <returns><c>true</c> if this instance is rotating right grapple; otherwise, <c>false</c>.</returns>
	private bool IsRotatingRightGrapple()
	{
        if(isGrappleRotateRight)
			return true;
        return false;
	}

	/// <summary>
	/// Determines whether this instance is rotating left grapple.
	/// </summary>
	/// <returns><c>true</c> if this instance is rotating left grapple; otherwise, <c>false</c>.</returns>
	private bool IsRotatingLeftGrapple()
	{
        if(isGrappleRotateLeft)
            return true;
        return false;
	}



	#endregion

	#region Physic
    /// <summary>
    /// Starts the physic.
    /// </summary>
    void StartPhysic()
    {
        // Cached for UpdatePhysic, which writes its constraints every frame, so the object needs a
        // Rigidbody.
        physicBody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Updates the physic.
    /// </summary>
    void UpdatePhysic()
    {
        if(IsYumboTooHigh(MIN_HIGH_YUMBO))
        {
            physicBody.constraints = RigidbodyConstraints.None;
        }
        else
        {
            physicBody.constraints = RigidbodyConstraints.FreezeRotation;
            physicBody.constraints = RigidbodyConstraints.None;
        }
    }

    private const float MIN_HIGH_YUMBO = 0.1f;
    /// <summary>
    /// Public height limit for lowering the big arm, compared with each point's distance to the
    /// terrain; 1 by default.
    /// </summary>
    public float MAX__HIGH_YUMBO = 1f;

    /// <summary>
    /// Three sample points. IsYumboTooHigh measures each one's distance to the terrain, so all
    /// three must be assigned.
    /// </summary>
    public GameObject pointHigh1, pointHigh2, pointHigh3;

    /// <summary> 
    /// Whether the excavator is higher above the terrain than the given distance.
    /// </summary>
    /// <returns><c>true</c>, if yumbo too high was ised, <c>false</c> otherwise.</returns>
    /// <param name="distance">Distance.</param>
    bool IsYumboTooHigh(float distance)
    {
        // A threshold of 0.1 or below always reports "not too high". MIN_HIGH_YUMBO, as a float,
        // lies just above the double 0.1, so the physics check still runs for it.
        if(distance <= 0.1)
        {
            return false;
        }
        // Any single point above the threshold counts, so one raised corner is enough; || stops at
        // the first point that is too high.
        if(DistanceTerrain.CalculateDistanceTerrain(pointHigh1) > distance
           || DistanceTerrain.CalculateDistanceTerrain(pointHigh2) > distance
           || DistanceTerrain.CalculateDistanceTerrain(pointHigh3) > distance)
        {
            return true;
        }
        return false;
    }
    
    #endregion

    #region PHYSIC FIELD
    Rigidbody physicBody;

    #endregion

    #region SOUND
    /// <summary>
    /// Cached in StartSoundState and used by every sound method.
    /// </summary>
    AudioSource source;

    /// <summary>
    /// Clip slots by use: 0 for the swing and arms, 1 for idle, 2 for opening or rotating the
    /// shovel and grapple, 3 for driving, 4 for closing the shovel and grapple, and 6 for falling.
    /// UpdateSoundState also compares against slot 7, so the array needs at least eight entries.
    /// </summary>
    public AudioClip[] clip;

    /// <summary>
    /// When true, UpdateSoundState keeps the current clip instead of switching to idle.
    /// </summary>
    [HideInInspector]
    public bool isCollison;

    /// <summary>
    /// Sounds the priority.
    /// </summary>
    /// <param name="priority">Priority.</param>
    /// <param name="clipIndex">Clip index.</param>
    public void SoundPriority(int priority, int clipIndex)
    {
        // While a clip plays, a request replaces it only at a priority equal to or higher than the
        // one last recorded, or at priority 1, the idle request, which passes at any level.
        if(source.isPlaying)
        {
            if(priority >= playingPriority || priority == 1)
            {
                SetSoundYumbo(clipIndex);
                playingPriority = priority;   
            } 
        }
        else
        {
            SetSoundYumbo(clipIndex);
            // Starting from silence records priority 0, not the caller's. If driving and swinging
            // start in the same frame, drive starts clip 3 and records 0, so the swing (2)
            // replaces it with clip 0. On the next frame drive (3) outranks 2 and takes over, and
            // swing requests are ignored after that.
            playingPriority = 0;
        }
    }

    /// <summary>
    /// Stops the sound.
    /// </summary>
    public void StopSound()
    {
		// playingPriority is not reset here, but the next request after silence resets it to 0.
		source.Stop();
    }

    /// <summary>
    /// Makes the fall sound play once per fall; it clears when the body is upright again.
    /// </summary>
    bool isFall;
    int playingPriority;
    /// <summary>
    /// Starts the state of the sound.
    /// </summary>
    private void StartSoundState()
    {
        source = GetComponent<AudioSource>();
        source.volume = Singleton<SettingConfig>.Instance.GetValue(Setting.SettingID.SOUND, 0);
    }

    /// <summary>
    /// Updates the state of the sound.
    /// </summary>
    private void UpdateSoundState()
    {
        if(IsYumboFalling())
        {
            if(!isFall){
                // Priority 6 is the highest used here, so the fall clip replaces any playing
                // sound, and only another priority-6 request or the idle request can replace it.
                SoundPriority(6, 6);
                isFall = true;
            }
        }
        else
        {
            isFall = false;
            // This runs only while a sound is still playing with no input and no collision. It
            // then switches to the idle clip: always after an arm motion, otherwise only when no
            // shovel, grapple or clip 7 sound is playing.
            if(source.isPlaying && !IsYumboWorking() &&!isCollison)
            {
                if(isArmMotion)
                {
                    SoundPriority(1,1);
                }
                else if(source.clip == clip[2] || source.clip == clip[4] || source.clip == clip[7])
                {
             
                }
                else
                {
                    SoundPriority(1,1); 
                }
                   
            }
        }
    }
    private void SetSoundYumbo(int clipIndex)
    {
        // A different clip is stopped and replaced, while the same clip is restarted only once it
        // has finished, so requests repeated each frame while a control is held do not retrigger
        // it.
        if(source.clip != clip[clipIndex])
        {
            source.Stop();
            // source.clip is recorded so that the comparisons here and in UpdateSoundState know
            // which clip is current; the sound itself starts through PlayOneShot.
            source.clip = clip[clipIndex];
            source.PlayOneShot(clip[clipIndex]);
        }
        else if(!source.isPlaying)
        {
            source.clip = clip[clipIndex];
            source.PlayOneShot(clip[clipIndex]);
        }
    }
    #endregion

    #region UV PART
    public GameObject TreadsL;
    public GameObject TreadsR;
    
    /// <summary>
    /// Renderer.material gives each tread renderer its own material instance, so these offsets do
    /// not change other objects that use the same material asset.
    /// </summary>
    Material matL;
    Material matR;
    
    /// <summary>
    /// With U false and V true, only the last branch of UpdateUvState runs, so the treads scroll
    /// along the texture's V axis only; setting both to false stops the offset updates.
    /// </summary>
    bool U = false;
    bool V = true;
    //UV
    float offsetL;
    /// <summary>
    /// Tread phases written by DriveMove and applied by UpdateUvState on the following frame.
    /// </summary>
    float offsetR;
        
    /// <summary>
    /// Working scroll rate, written by ChangeMoveSpeed from _scrollSpeed; it is 1 with a setting of
    /// 1.
    /// </summary>
    private float scrollSpeed = 0.5f;

    /// <summary>
    /// Starts the state of the uv script.
    /// </summary>
    void StartUvScript()
    {
        matL = TreadsL.GetComponent<Renderer>().material;
        matR = TreadsR.GetComponent<Renderer>().material;
    }

    /// <summary>
    /// Updates the state of the uv.
    /// </summary>
    private void UpdateUvState()
    {
        
        if(U && V)
        {
            matL.mainTextureOffset = new Vector2(offsetL, offsetL);
            matR.mainTextureOffset = new Vector2(offsetR, offsetR);
        }
        
        else if(U && !V)
        {
            matL.mainTextureOffset = new Vector2(offsetL, 0);
            matR.mainTextureOffset = new Vector2(offsetR, 0);
        }
        
        else if(!U && V)
        {
            matL.mainTextureOffset = new Vector2(0, offsetL);
            matR.mainTextureOffset = new Vector2(0, offsetR);
        }
    }

    #endregion
}
