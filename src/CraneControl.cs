/*
 * Runs a crane in Unity. Start spawns a hook object from a template and hangs it from the cart's
 * rigidbody with a ConfigurableJoint. It also finds the hook's clamp colliders and lock indicators
 * by child name. Each frame, Update copies the camera, control and selection flags from
 * GlobalInterface and switches isAIControlled when human control changes. FixedUpdate runs
 * HandleControls while either kind of control is active; that method moves the crane, cart,
 * spreader and cable length and sets the two animation clips. FixedUpdate then turns the lock
 * indicators and redraws the cables, and the public Move* methods only write the shared controls
 * values that HandleControls reads.
 */
using UnityEngine;

[System.Serializable]
public class CraneControl : MonoBehaviour {
    public Animation anim;
    /// <summary>
    /// Time used for the boomDown clip when the V and N keys drive it; HandleControls keeps it
    /// between 0 and 4.9.
    /// </summary>
    private float tm;
    private float tm2;
    /// <summary>
    /// The cart's local x in Start, before any movement. It is the inner limit of cart travel and
    /// the zero point of the cartMovement clip.
    /// </summary>
    private float cabinOriginX;
    public AnimationClip clip;
    public GameObject implementTemplate;
    public Transform wholeCart;
    public Rigidbody wholeCartRigid;
    public GameObject hook;
    public Transform hookCenter;
    public Transform hookLeftSide;
    public Transform hookRightSide;
    public Transform theCrane;
    public ConfigurableJoint theJoint;
    public LineRenderer lineR;
    public LineRenderer mainLineR;
    public bool mustLoad;
    public int loadRow;
    public int brandSelect;
    public MeshRenderer[] branding;
    public GameObject CabinCamera;
    public GameObject ImplementCamera;
    public AudioClip aclip_Lock;
    public AudioClip aclip_NoLock;
    public CraneControls controls;
    private bool PickupMode;
    private Collider FrontLeftClamp;
    private Collider FrontRightClamp;
    private Collider BackLeftClamp;
    private Collider BackRightClamp;
    private Collider ImplementContProxyColl;
    public GameObject CarriedContainer;
    private bool ClampPosition;
    /// <summary>
    /// Time.time of the last successful pickup, -1 before the first one; Update waits 0.1 s after
    /// it before making the proxy collider solid.
    /// </summary>
    private float pickTime;
    public bool isAIControlled;
    private Transform lockIndicator1;
    private Transform lockIndicator2;
    private Transform lockIndicator3;
    private Transform lockIndicator4;
    private bool isCameraActive;
    private bool isControlled;
    private bool isSelected;
    private bool touchingTerrain;
    private bool noTension;
    private bool lastIsControlled;

    public CraneControl() {
        PickupMode = true;
        ClampPosition = false;
    }

    /// <summary>
    /// True when no AI_Crane component is attached; otherwise the result comes from that component.
    /// </summary>
    public bool IsClear() => GetComponent<AI_Crane>() == null || GetComponent<AI_Crane>().IsClear();

    public void Start() {
        tm = 0f;
        tm2 = 0f;
        pickTime = -1f;
        noTension = false;
        // The inputs are zeroed so nothing moves in the first FixedUpdate until a Move* call or
        // key input sets them.
        controls.shift = 0f;
        controls.cartMovement = 0f;
        controls.hookMovement = 0f;
        controls.hookShift = 0f;
        touchingTerrain = false;
        lastIsControlled = false;
        // A negative brandSelect counts from the end, so with three renderers -1 picks index 2;
        // only values from -Length to Length-1 give a valid index.
        int brandIndex = brandSelect < 0 ? brandSelect + branding.Length : brandSelect;
        branding[brandIndex].enabled = true;
        cabinOriginX = wholeCart.localPosition.x;

        Vector3 spawnOffset = new Vector3(23.5f, 32f, 0f);
        // The spawn point is an offset in crane-local space, turned into a world position for the
        // new hook.
        hook = (GameObject)Object.Instantiate(implementTemplate, theCrane.TransformPoint(spawnOffset), Quaternion.identity);
        hook.AddComponent(typeof(Rigidbody));
        hook.GetComponent<Rigidbody>().mass = 50f;

        // Child lookup goes by exact name. "ContainerProxy" matches in both loops, so one child
        // supplies both ImplementContProxyColl and hookCenter.
        foreach (Collider col in hook.GetComponentsInChildren(typeof(Collider))) {
            if (col.name == "Snap1Collider") FrontLeftClamp = col;
            if (col.name == "Snap2Collider") FrontRightClamp = col;
            if (col.name == "Snap3Collider") BackLeftClamp = col;
            if (col.name == "Snap4Collider") BackRightClamp = col;
            if (col.name == "ContainerProxy") ImplementContProxyColl = col;
        }

        foreach (Transform child in hook.GetComponentsInChildren(typeof(Transform))) {
            if (child.name == "LeftSide") hookLeftSide = child;
            if (child.name == "RightSide") hookRightSide = child;
            if (child.name == "Lock") lockIndicator1 = child;
            if (child.name == "Lock1") lockIndicator2 = child;
            if (child.name == "Lock2") lockIndicator3 = child;
            if (child.name == "Lock3") lockIndicator4 = child;
            if (child.name == "ContainerProxy") hookCenter = child;
        }

        // With x and every rotation locked and y and z limited, the hook can only swing and hang
        // within linearLimit.limit of the cart, so that limit acts as the cable length. Its start
        // value of 7.5 equals the minimum HandleControls allows.
        hook.AddComponent(typeof(ConfigurableJoint));
        theJoint = hook.GetComponent<ConfigurableJoint>();
        theJoint.connectedBody = wholeCartRigid;
        theJoint.axis = new Vector3(0f, 0f, 1f);
        theJoint.xMotion = ConfigurableJointMotion.Locked;
        theJoint.yMotion = ConfigurableJointMotion.Limited;
        theJoint.zMotion = ConfigurableJointMotion.Limited;
        theJoint.angularXMotion = ConfigurableJointMotion.Locked;
        theJoint.angularYMotion = ConfigurableJointMotion.Locked;
        theJoint.angularZMotion = ConfigurableJointMotion.Locked;

        SoftJointLimit linearLimit = theJoint.linearLimit;
        linearLimit.limit = 7.5f;
        linearLimit.spring = 20000f;
        linearLimit.damper = 100f;
        linearLimit.bouncyness = 0f;
        theJoint.linearLimit = linearLimit;

        // A position drive on z with a weak spring pulls the hook back toward the joint origin
        // along z, which damps its swing.
        JointDrive zDrive = theJoint.zDrive;
        zDrive.mode = JointDriveMode.Position;
        zDrive.positionSpring = 100f;
        zDrive.positionDamper = 10f;
        theJoint.zDrive = zDrive;

        // Both clips are enabled with speed 0, so they never play on their own; HandleControls
        // poses the boom and cart by setting their time directly.
        anim["boomDown"].weight = 0.1f;
        anim["boomDown"].enabled = true;
        anim["boomDown"].speed = 0f;
        anim["boomDown"].time = 0f;
        anim["cartMovement"].weight = 0.9f;
        anim["cartMovement"].enabled = true;
        anim["cartMovement"].speed = 0f;
        anim["cartMovement"].time = 0f;

        // Parenting the implement camera to the hook makes it follow the hook's motion.
        Transform cameraTransform = ImplementCamera.transform;
        cameraTransform.parent = hook.transform;
        cameraTransform.localPosition = new Vector3(0.2f, 6.5f, -1f);

        lineR.SetWidth(0.08f, 0.08f);
        mainLineR.SetWidth(0.12f, 0.12f);
        isControlled = false;
        isAIControlled = false;
        isSelected = false;
    }

    public void Update() {
        GlobalInterface globalInterface = GetComponent<GlobalInterface>();
        isCameraActive = globalInterface.isCameraActive;
        isControlled = globalInterface.isControlled;
        isSelected = globalInterface.isSelected;
        // Only a change between frames switches modes, compared with the value stored at the end
        // of Update. At startup both flags are false, so isAIControlled stays false until a human
        // has taken control and released it.
        if (lastIsControlled != isControlled) {
            if (isControlled) {
                print("****************** CRANE NOW CONTROLLED BY HUMAN");
                isAIControlled = false;
            } else {
                print("*****************  CRANE NOW AUTONOMOUS");
                isAIControlled = true;
            }
        }
        ManageCameras();
        // Once a container is picked up, the proxy collider stays a trigger for 0.1 s after
        // pickTime and then becomes solid. DropContainer makes it a trigger again.
        if (CarriedContainer != null && ImplementContProxyColl.isTrigger && Time.time - pickTime > 0.1f) ImplementContProxyColl.isTrigger = false;
        lastIsControlled = isControlled;
    }

    /// <summary>
    /// These setters only store values; HandleControls applies them in FixedUpdate, scaled by
    /// Time.fixedDeltaTime.
    /// </summary>
    public void MoveCart(float movement) => controls.cartMovement = movement;
    public void MoveHook(float movement) => controls.hookMovement = movement;
    public void ShiftHook(float movement) => controls.hookShift = movement;

    /// <summary>
    /// One call toggles the clamp: it drops a carried container, otherwise it tries to grab one.
    /// </summary>
    public void Pickup() {
        if (CarriedContainer != null) DropContainer(); else AttemptContainerPickup();
    }

    public void MoveCrane(float movement) => controls.shift = movement;

    public void HandleControls() {
        // Key and axis input is read only when the crane is not AI-controlled. FixedUpdate calls
        // this only when isControlled or isAIControlled is set, so the input is read only under
        // human control.
        if (!isAIControlled) {
            float implementAxis = Input.GetAxis("Implement");
            if (implementAxis > 0) CabinCamera.transform.Rotate(new Vector3(-0.15f, 0f, 0f)); else if (implementAxis < 0) CabinCamera.transform.Rotate(new Vector3(0.15f, 0f, 0f));
            // foldDrive is not reset when the key is released, so the fold keeps changing on later
            // steps until it reaches 0 or 4.999.
            if (Input.GetKey(KeyCode.V)) controls.foldDrive = 0.02f;
            if (Input.GetKey(KeyCode.N)) controls.foldDrive = -0.02f;
            if (Input.GetKey(KeyCode.V)) {
                anim["boomDown"].time = tm;
                tm += 0.02f;
                if (!(tm < 4.9f)) tm = 4.9f;
                print(tm);
            }
            if (Input.GetKey(KeyCode.N)) {
                anim["boomDown"].time = tm;
                tm -= 0.02f;
                if (!(tm > 0f)) tm = 0f;
                print(tm);
            }
        }
        // This block runs after the tm block in the same step, so whenever foldDrive is nonzero,
        // the boomDown time set from tm is overwritten by controls.fold.
        if (controls.foldDrive != 0f) {
            controls.fold = controls.fold + controls.foldDrive;
            if (controls.fold < 0f) controls.fold = 0f;
            if (controls.fold > 4.999f) controls.fold = 4.999f;
            anim["boomDown"].time = controls.fold;
        }

        // The crane moves along its local z between 100 and 800. The limit is checked before the
        // step is added, so the final position can pass it by up to one step.
        if (controls.shift > 0 && theCrane.localPosition.z < 800) {
            Vector3 cranePos = theCrane.localPosition;
            cranePos.z = cranePos.z + controls.shift * Time.fixedDeltaTime;
            theCrane.localPosition = cranePos;
        }
        if (controls.shift < 0 && theCrane.localPosition.z > 100) {
            Vector3 cranePos = theCrane.localPosition;
            cranePos.z = cranePos.z + controls.shift * Time.fixedDeltaTime;
            theCrane.localPosition = cranePos;
        }

        // Inputs within ±0.1 are ignored. The left side's z, kept between -2.8 and -1.8, decides
        // whether both sides may move, and both then move by the same amount.
        if (Mathf.Abs(controls.hookShift) > 0.1f) {
            bool canShift = (controls.hookShift > 0 && hookLeftSide.localPosition.z < -1.8f)
                || (controls.hookShift < 0 && hookLeftSide.localPosition.z > -2.8f);
            if (canShift) {
                Vector3 leftPos = hookLeftSide.localPosition;
                leftPos.z = leftPos.z + controls.hookShift * Time.fixedDeltaTime;
                hookLeftSide.localPosition = leftPos;
                Vector3 rightPos = hookRightSide.localPosition;
                rightPos.z = rightPos.z + controls.hookShift * Time.fixedDeltaTime;
                hookRightSide.localPosition = rightPos;
            }
        }

        // The cable length changes by hookMovement × fixedDeltaTime and is clamped to 7.5–32.65.
        // If limit plus the hook's local y then exceeds 64.2, noTension is set and any lengthening
        // is undone. Below 63.8, shortening is undone. For example, limit 20 with hook y 44.5
        // gives 64.5, so a positive input keeps the old limit. noTension changes only inside this
        // block, so it keeps its last value while the input is idle.
        if (Mathf.Abs(controls.hookMovement) > 0.1f) {
            float previousLimit = theJoint.linearLimit.limit;
            SoftJointLimit linearLimit = theJoint.linearLimit;
            linearLimit.limit = previousLimit + controls.hookMovement * Time.fixedDeltaTime;
            if (linearLimit.limit < 7.5f) linearLimit.limit = 7.5f;
            if (linearLimit.limit > 32.65f) linearLimit.limit = 32.65f;
            theJoint.linearLimit = linearLimit;
            noTension = false;
            float hookHeight = theJoint.linearLimit.limit + hook.transform.localPosition.y;
            if (hookHeight > 64.2f) {
                noTension = true;
                if (controls.hookMovement > 0) {
                    linearLimit.limit = previousLimit;
                    theJoint.linearLimit = linearLimit;
                }
            } else if (hookHeight < 63.8f && controls.hookMovement < 0) {
                linearLimit.limit = previousLimit;
                theJoint.linearLimit = linearLimit;
            }
        }

        bool cartMoved = false;
        if (Mathf.Abs(controls.cartMovement) > 0.01f) {
            Vector3 cartPos = wholeCart.localPosition;
            // The movement is subtracted, so a positive cartMovement moves the cart toward the
            // outer end at -55.
            cartPos.x = cartPos.x - controls.cartMovement * Time.fixedDeltaTime;
            // The cart travels between the outward end at -55 and its starting position.
            if (cartPos.x < -55f) cartPos.x = -55f;
            if (cartPos.x > cabinOriginX) cartPos.x = cabinOriginX;
            wholeCart.localPosition = cartPos;
            cartMoved = true;
        }
        if (cartMoved) {
            // Maps cart travel to the animation: 26 + 55 = 81 units of travel span the 13.35 s
            // clip, so moving 40.5 units from the start sets time 6.675.
            float cartProgress = (cabinOriginX - wholeCart.localPosition.x) / (26 + 55);
            anim["cartMovement"].time = 13.35f * cartProgress;
        }
    }

    /// <summary>
    /// Both cameras are always switched together, following isCameraActive.
    /// </summary>
    public void ManageCameras() {
        if (!isCameraActive) {
            CabinCamera.active = false;
            ImplementCamera.active = false;
        } else {
            CabinCamera.active = true;
            ImplementCamera.active = true;
        }
    }

    public void HandleSelection() {
    }

    public void DeSelect() {
    }

    /// <summary>
    /// Each clamp's ImplementClamp reports what it is touching. A lock happens only when all four
    /// report the same object; any other case plays the no-lock sound and changes nothing.
    /// </summary>
    public void AttemptContainerPickup() {
        print("Closing Clamp / Attempting Pickup");
        bool locked = false;
        GameObject frontLeft = (GameObject)FrontLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
        GameObject frontRight = (GameObject)FrontRightClamp.GetComponent<ImplementClamp>().AttachedTo;
        GameObject backLeft = (GameObject)BackLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
        GameObject backRight = (GameObject)BackRightClamp.GetComponent<ImplementClamp>().AttachedTo;
        // The three instance-ID comparisons chain all four clamps together, so every clamp must
        // report one container.
        if (backRight != null && backLeft != null && frontLeft != null && frontRight != null
            && backRight.GetInstanceID() == backLeft.GetInstanceID()
            && frontLeft.GetInstanceID() == frontRight.GetInstanceID()
            && frontLeft.GetInstanceID() == backRight.GetInstanceID()) {
            CarriedContainer = frontLeft;
            print("Picked up" + CarriedContainer.GetInstanceID());
            // A kinematic, trigger container parented to the hook moves rigidly with it and no
            // longer collides on its own. pickTime starts the 0.1 s delay that Update uses for the
            // proxy collider.
            CarriedContainer.GetComponent<Rigidbody>().isKinematic = true;
            CarriedContainer.GetComponent<Collider>().isTrigger = true;
            CarriedContainer.transform.parent = hook.transform;
            CarriedContainer.AddComponent(typeof(CarriedContainerBehavior));
            audio.PlayOneShot(aclip_Lock);
            locked = true;
            pickTime = Time.time;
        }
        if (!locked) audio.PlayOneShot(aclip_NoLock);
    }

    /// <summary>
    /// Undoes each pickup step: the container is unparented, its CarriedContainerBehavior is
    /// removed and its physics and collider are restored. Calling it with nothing carried only
    /// prints.
    /// </summary>
    public void DropContainer() {
        print("Opening Clamp / Dropping Container");
        if (CarriedContainer != null) {
            ImplementContProxyColl.isTrigger = true;
            CarriedContainer.transform.parent = null;
            Object.Destroy(CarriedContainer.GetComponent(typeof(CarriedContainerBehavior)));
            CarriedContainer.GetComponent<Rigidbody>().isKinematic = false;
            CarriedContainer.GetComponent<Collider>().isTrigger = false;
            CarriedContainer = null;
        }
    }

    public void FixedUpdate() {
        // HandleControls runs here, not in Update, so its fixedDeltaTime scaling matches the
        // physics step.
        if (isControlled || isAIControlled) HandleControls();
        if (isSelected) HandleSelection(); else DeSelect();

        SoftJointLimit currentLimit = theJoint.linearLimit;
        currentLimit.limit = theJoint.linearLimit.limit;
        theJoint.linearLimit = currentLimit;

        // The indicators move only when all four clamps report some object, though not necessarily
        // the same one. Otherwise they keep their last angle.
        GameObject frontLeft = (GameObject)FrontLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
        if (frontLeft != null) {
            GameObject frontRight = (GameObject)FrontRightClamp.GetComponent<ImplementClamp>().AttachedTo;
            if (frontRight != null) {
                GameObject backLeft = (GameObject)BackLeftClamp.GetComponent<ImplementClamp>().AttachedTo;
                if (backLeft != null) {
                    GameObject backRight = (GameObject)BackRightClamp.GetComponent<ImplementClamp>().AttachedTo;
                    if (backRight != null) {
                        float heightAbove = hookLeftSide.position.y - backLeft.transform.position.y;
                        // Height above the container maps to a lock amount: 2.6 or more gives 0,
                        // 2.3 or less gives 1, and 2.45 gives 0.5, which is 30°. Indicators 1 and
                        // 3 turn negative and 2 and 4 positive, up to 60°.
                        float lockAmount = 1f - (heightAbove - 2.3f) / 0.3f;
                        if (lockAmount < 0f) lockAmount = 0f;
                        if (lockAmount > 1f) lockAmount = 1f;
                        Vector3 angles = lockIndicator1.localEulerAngles;
                        angles.y = -lockAmount * 60f;
                        lockIndicator1.localEulerAngles = angles;
                        angles = lockIndicator2.localEulerAngles;
                        angles.y = lockAmount * 60f;
                        lockIndicator2.localEulerAngles = angles;
                        angles = lockIndicator3.localEulerAngles;
                        angles.y = -lockAmount * 60f;
                        lockIndicator3.localEulerAngles = angles;
                        angles = lockIndicator4.localEulerAngles;
                        angles.y = lockAmount * 60f;
                        lockIndicator4.localEulerAngles = angles;
                    }
                }
            }
        }

        Transform hookTransform = hook.transform;
        Vector3 cartAnchor = new Vector3(-3.6f, 2.13f, 1.6f);
        // Both ends of the main cable are given in wholeCart's local space: a fixed anchor on the
        // cart and a point 1.9 above the hook origin.
        Vector3 hookPoint = wholeCart.InverseTransformPoint(hookTransform.TransformPoint(0f, 1.9f, 0f));
        if (noTension) {
            // When slack, two extra points come from scaled sums of the two ends, offset by 1 in x
            // and z, so the cable is drawn bent instead of straight.
            mainLineR.SetVertexCount(4);
            mainLineR.SetPosition(0, cartAnchor);
            Vector3 slackPoint = 3f * (cartAnchor + hookPoint) / 4f;
            slackPoint.x = slackPoint.x + 1;
            mainLineR.SetPosition(1, slackPoint);
            slackPoint = 3.5f * (cartAnchor + hookPoint) / 4f;
            slackPoint.z = slackPoint.z + 1;
            mainLineR.SetPosition(2, slackPoint);
            mainLineR.SetPosition(3, hookPoint);
        } else {
            mainLineR.SetVertexCount(2);
            mainLineR.SetPosition(0, cartAnchor);
            mainLineR.SetPosition(1, hookPoint);
        }

        // The sixteen points, in theCrane's local space, alternate between pairs of cart points
        // and pairs of hook points so that one strip zigzags between them. The first eight use the
        // cart's z 4 and the hook's z 2.9, the last eight the cart's -0.8 and the hook's -2.9 or
        // -2.87.
        lineR.SetVertexCount(16);
        lineR.SetPosition(0, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-1.66f, 2.13f, 4f)));
        lineR.SetPosition(1, theCrane.InverseTransformPoint(hookTransform.TransformPoint(0.6f, 2.59f, 2.9f)));
        lineR.SetPosition(2, theCrane.InverseTransformPoint(hookTransform.TransformPoint(0.03f, 2.59f, 2.9f)));
        lineR.SetPosition(3, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-2.58f, 2.13f, 4f)));
        lineR.SetPosition(4, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-4.5f, 2.13f, 4f)));
        lineR.SetPosition(5, theCrane.InverseTransformPoint(hookTransform.TransformPoint(-0.03f, 2.59f, 2.9f)));
        lineR.SetPosition(6, theCrane.InverseTransformPoint(hookTransform.TransformPoint(-0.6f, 2.6f, 2.9f)));
        lineR.SetPosition(7, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-5.5f, 2.13f, 4f)));
        lineR.SetPosition(8, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-5.5f, 2.13f, -0.8f)));
        lineR.SetPosition(9, theCrane.InverseTransformPoint(hookTransform.TransformPoint(-0.6f, 2.59f, -2.9f)));
        lineR.SetPosition(10, theCrane.InverseTransformPoint(hookTransform.TransformPoint(-0.03f, 2.6f, -2.9f)));
        lineR.SetPosition(11, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-5.16f, 2.13f, -0.8f)));
        lineR.SetPosition(12, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-2.6f, 2.13f, -0.8f)));
        lineR.SetPosition(13, theCrane.InverseTransformPoint(hookTransform.TransformPoint(0.06f, 2.59f, -2.87f)));
        lineR.SetPosition(14, theCrane.InverseTransformPoint(hookTransform.TransformPoint(0.63f, 2.59f, -2.87f)));
        lineR.SetPosition(15, theCrane.InverseTransformPoint(wholeCart.TransformPoint(-1.63f, 2.12f, -0.8f)));
    }
}
