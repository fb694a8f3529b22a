/*
 * Owns the player's main camera and a full-screen black fade, and lets other cameras take over the
 * view for a while. Awake adopts the scene's "_Camera" under Container. ReplaceStandardCamera
 * saves that camera's parent and lens settings into standardCameraParamsCache, moves it under
 * another camera and copies that camera's settings; ReturnToStandardCamera puts the saved values
 * back. BlacknessFade, tweened by FadeToValue, sets the overlay alpha each frame and turns the
 * main camera off when it is exactly 1. Photo mode uses the replace and return pair, and the fake
 * player camera reads the cache, so a replacement must fill the cache before the fake camera is
 * built.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

[AddComponentMenu("SUPERHOT/Player/Camera Manager")]
public class CameraManager : MonoBehaviour
{
    private Camera _uiCamera;
    public UnityEngine.UI.Image FadeOutTexture;
    public bool StartWithBlackness;
    private Holoville.HOTween.Tweener blacknessFadeTween;
    public Transform Container;
    public CameraLookTimeControl CameraLookTimeControl;
    public GameObject CameraPrefab;
    public GameObject PhotoModeCameraPrefab;
    private PhotoModeCamera PhotoModeCamera;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static CameraManager Instance { get; private set; }

    private Camera _standardCamera;
    /// <summary>
    /// Reads as null while another camera has taken over; CurrentCamera and the private methods use
    /// the backing field, which always holds the main camera.
    /// </summary>
    public Camera StandardCamera
    {
        get
        {
            return isReplacingCamera ? null : _standardCamera;
        }
        private set
        {
            _standardCamera = value;
        }
    }

    public Camera CurrentCamera  { get { return _standardCamera; } }

    /// <summary>
    /// Returns the container the camera was parented under in Awake, not the camera itself, so its
    /// pose does not change while the camera is moved under a replacement.
    /// </summary>
    public Transform StandardCameraTransform { get { return this.Container; } }
    public Transform CurrentCameraTransform { get { return _standardCamera != null ? _standardCamera.transform : null; } }

    public Camera UICamera
    {
        get { return _uiCamera; }
        set { _uiCamera = value; }
    }

    /// <summary>
    /// The camera now in control; Update copies its lens settings each frame when
    /// updatedReplacedCamera is set.
    /// </summary>
    private Camera replaceCamera;
    private bool updatedReplacedCamera;
    public Animation CameraAnimation;
    public Camera BlacknessCamera;
    private GameObject fakePlayerCamera;
    private ScreenCaptureToMonitorTexture originalReplayRecorder;
    private ScreenCaptureToMonitorTexture fakeReplayRecorder;

    /// <summary>
    /// Both scene objects are found by name; if either is missing, GetComponent is called on null
    /// and Awake throws.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        this._uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        this.UICamera.enabled = false;

        GameObject camera = GameObject.Find("_Camera");
        // Parenting with a zero local pose makes the camera follow Container's position and
        // rotation exactly.
        camera.transform.SetParent(Container);
        camera.transform.localPosition = Vector3.zero;
        camera.transform.localRotation = Quaternion.identity;

        StandardCameraPrefab stdCameraPrefab = camera.GetComponent<StandardCameraPrefab>();
        this.StandardCamera = stdCameraPrefab.StandardCamera;
        this.BlacknessCamera = stdCameraPrefab.BlacknessCamera;
        // Only the helper component is destroyed; the camera object stays and is managed from here
        // on.
        Destroy(stdCameraPrefab);

        if(CameraLookTimeControl != null)
        {
            CameraLookTimeControl.CameraAngle = camera.transform;
        }

        // With StartWithBlackness the screen starts fully black and the main camera starts
        // disabled; the field's initial value of 1 is always replaced here.
        this.BlacknessFade = (StartWithBlackness) ? 1.0f : 0.0f;

        this.StandardCamera.enabled = !BlacknessFade.Equals(1f);
    }

    void Start()
    {
        this.UICamera.enabled = true;
    }

    void Update ()
    {
        // The alpha follows BlacknessFade every frame, so tweening that field fades the overlay
        // with no further code.
        if (this.FadeOutTexture != null) this.FadeOutTexture.color = new Color(Color.black.r, Color.black.g, Color.black.b, BlacknessFade);

        // The new camera's later lens changes are followed only when SetCamera asked for it; this
        // path also copies cullingMask, which ReplaceStandardCamera does not.
        if (isReplacingCamera && updatedReplacedCamera)
        {
            _standardCamera.fieldOfView = replaceCamera.fieldOfView;
            _standardCamera.farClipPlane = replaceCamera.farClipPlane;
            _standardCamera.nearClipPlane = replaceCamera.nearClipPlane;
            _standardCamera.depth = replaceCamera.depth;
            _standardCamera.rect = replaceCamera.rect;
            _standardCamera.cullingMask = replaceCamera.cullingMask;
        }

        // Uses exact equality: at 1 the camera is off, while 0.99 still renders the scene under a
        // nearly opaque overlay.
        _standardCamera.enabled = !BlacknessFade.Equals(1f);

        // Debug-build key that toggles photo mode, only while the player can perform actions.
        if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.Keypad0) && PlayerActions.CURRENT != null && PlayerActions.CURRENT.CanPerformActions())
        {
            if(IsPhotoModeActive())
            {
                ExitPhotoMode();
            }
            else
            {
                EnterPhotoMode();
            }
        }
    }

    /// <summary>
    /// FadeToValue tweens this field by name, so renaming it breaks fades; 0 is clear and 1 is
    /// fully black.
    /// </summary>
    public float BlacknessFade = 1.0f;

    /// <summary>
    /// Holds the main camera's parent and lens settings as they were just before a replacement.
    /// </summary>
    class CameraParams
    {
        public float fieldOfView { get; set; }
        public float farClipPlane { get; set; }
        public float nearClipPlane { get; set; }
        public Rect rect { get; set; }
        public float depth { get; set; }
        public Transform Parent { get; set; }
        public int cullingMask { get; set; }
    }

    CameraParams standardCameraParamsCache = new CameraParams();

    public void SetStandardCamera()
    {
        ReturnToStandardCamera();
    }

    /// <summary>
    /// When updateReplacedCam is true, Update keeps copying the new camera's lens settings each
    /// frame while it stays in control.
    /// </summary>
    public void SetCamera(Camera camera, bool updateReplacedCam = false, bool forceOverride = false)
    {
        // Passing the standard camera while a replacement is active means going back; passing it
        // otherwise does nothing. A replacement already active is overridden only when forced.
        if (camera == StandardCamera && isReplacingCamera)
        {
            ReturnToStandardCamera();
        }
        else if (camera != StandardCamera && (forceOverride || !isReplacingCamera))
        {
            updatedReplacedCamera = updateReplacedCam;
            ReplaceStandardCamera(camera);
        }
    }

    /// <summary>
    /// Casts through the centre of the main camera's viewport; the backing field is used, so the
    /// ray is available while another camera is in control.
    /// </summary>
    public Ray GetCrosshairRay()
    {
        return _standardCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
    }

    public void FadeIn(float time = 0.2f)
    {
        FadeToValue(0.0f, time, 0f);
    }

    public void FadeOut(float time = 1.0f)
    {
        FadeToValue(1.0f, time, 0.0f);
    }
    
    /// <summary>
    /// With force, a running fade is killed and replaced; without it, a running fade makes the call
    /// do nothing. A zero time sets the value at once and never calls onComplete. Otherwise HOTween
    /// animates BlacknessFade, e.g. FadeOut(1) moves it from its current value to 1 over one second
    /// once the delay has passed.
    /// </summary>
    public void FadeToValue(float v, float time = 0.0f, float delay = 0.0f, Holoville.HOTween.Core.TweenDelegate.TweenCallback onComplete = null, bool force = true)
    {
        if(this.blacknessFadeTween != null && force)
        {
            this.blacknessFadeTween.Kill();
            this.blacknessFadeTween = null;
        }

        if (this.blacknessFadeTween != null && !force)
        {
            return;
        }

        if(!time.Equals(0.0f))
        {
            // Time-scale independent, so fades keep running when Time.timeScale is 0.
            this.blacknessFadeTween = HOTween.To(this, time, new TweenParms().Prop("BlacknessFade", v).Delay(delay).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnComplete(onComplete).AutoKill(true));
        }
        else
        {
            this.BlacknessFade = v;
        }
    }

    /// <summary>
    /// If a replacement is already active, the saved values are restored first, so the cache always
    /// holds the main camera's own settings and never those of an earlier replacement.
    /// </summary>
    public void ReplaceStandardCamera(Camera targetCamera)
    {
        if(isReplacingCamera)
        {
            this.ReturnToStandardCamera();
        }

        replaceCamera = targetCamera;

        // cullingMask is saved but not overwritten below, so the main camera keeps its own layers
        // unless Update's follow mode copies them.
        standardCameraParamsCache.Parent = _standardCamera.transform.parent;
        standardCameraParamsCache.fieldOfView = _standardCamera.fieldOfView;
        standardCameraParamsCache.farClipPlane = _standardCamera.farClipPlane;
        standardCameraParamsCache.nearClipPlane = _standardCamera.nearClipPlane;
        standardCameraParamsCache.depth = _standardCamera.depth;
        standardCameraParamsCache.rect = _standardCamera.rect;
        standardCameraParamsCache.cullingMask = _standardCamera.cullingMask;

        // A zero local pose under the target makes the main camera render from the target's exact
        // position and rotation. Example: with a main field of view of 60 and a target of 40, it
        // renders at 40 until ReturnToStandardCamera restores 60.
        _standardCamera.transform.SetParent(targetCamera.transform);
        _standardCamera.transform.localPosition = Vector3.zero;
        _standardCamera.transform.localRotation = Quaternion.identity;
        _standardCamera.fieldOfView = targetCamera.fieldOfView;
        _standardCamera.farClipPlane = targetCamera.farClipPlane;
        _standardCamera.nearClipPlane = targetCamera.nearClipPlane;
        _standardCamera.depth = targetCamera.depth;
        _standardCamera.rect = targetCamera.rect;

        isReplacingCamera = true;
    }

    public void ReturnToStandardCamera()
    {
        // Does nothing when no replacement is active, so callers can call it at any time.
        if (!isReplacingCamera) return;

        // Every return also removes any fake player camera and re-enables the original recorder.
        RemoveFakePlayersCamera();

        _standardCamera.transform.SetParent(standardCameraParamsCache.Parent);
        _standardCamera.transform.localPosition = Vector3.zero;
        _standardCamera.transform.localRotation = Quaternion.identity;
        _standardCamera.fieldOfView = standardCameraParamsCache.fieldOfView;
        // Also pushes the restored field of view to CameraProxy so the two match.
        CameraProxy.Instance.fov = standardCameraParamsCache.fieldOfView;
        _standardCamera.farClipPlane = standardCameraParamsCache.farClipPlane;
        _standardCamera.nearClipPlane = standardCameraParamsCache.nearClipPlane;
        _standardCamera.depth = standardCameraParamsCache.depth;
        _standardCamera.rect = standardCameraParamsCache.rect;
        _standardCamera.cullingMask = standardCameraParamsCache.cullingMask;

        isReplacingCamera = false;
    }

    private bool isReplacingCamera;

    /// <summary>
    /// Reads standardCameraParamsCache, which only ReplaceStandardCamera fills, so it must run
    /// after a replacement has begun; the new camera then stands where the main camera stood
    /// before, with its old lens settings.
    /// </summary>
    public void PrepareFakePlayersCamera()
    {
        fakePlayerCamera = new GameObject();
        fakePlayerCamera.transform.SetParent(standardCameraParamsCache.Parent);
        fakePlayerCamera.transform.localPosition = Vector3.zero;
        fakePlayerCamera.transform.localRotation = Quaternion.identity;

        Camera cam = fakePlayerCamera.AddComponent<Camera>();
        cam.fieldOfView = standardCameraParamsCache.fieldOfView;
        cam.farClipPlane = standardCameraParamsCache.farClipPlane;
        cam.nearClipPlane = standardCameraParamsCache.nearClipPlane;
        cam.depth = standardCameraParamsCache.depth;
        cam.rect = standardCameraParamsCache.rect;
        cam.cullingMask = standardCameraParamsCache.cullingMask;



        // Always uses deferred lighting, whatever rendering path the main camera had.
        cam.renderingPath = RenderingPath.DeferredLighting;

        // The "MonitorCapture" recorder is turned off and a new recorder on the fake camera takes
        // its place; RemoveFakePlayersCamera turns the original back on.
        originalReplayRecorder = ScreenCaptureToMonitorTexture.GetInstance("MonitorCapture");
        originalReplayRecorder.enabled = false;
        fakeReplayRecorder = fakePlayerCamera.AddComponent<ScreenCaptureToMonitorTexture>();
    }

    public void RemoveFakePlayersCamera()
    {
        if(fakePlayerCamera != null)
        {
            Destroy(fakePlayerCamera);
        }
        if(fakeReplayRecorder != null)
        {
            fakeReplayRecorder.enabled = false;
            originalReplayRecorder.enabled = true;
        }
        
    }

    /// <summary>
    /// The photo camera starts at the main camera's pose, so the view does not jump when it takes
    /// over; player movement, hands and crosshair are then switched off and the time scale is
    /// forced to 0.
    /// </summary>
    public void EnterPhotoMode()
    {
        if(IsPhotoModeActive()) { return; }

        GameObject photoModeCamera = Instantiate<GameObject>(PhotoModeCameraPrefab);
        PhotoModeCamera = photoModeCamera.GetComponent<PhotoModeCamera>();
        PhotoModeCamera.transform.position = CurrentCameraTransform.position;
        PhotoModeCamera.transform.rotation = CurrentCameraTransform.rotation;

        ReplaceStandardCamera(PhotoModeCamera.Camera);

        PlayerController.Instance.Stop();
        HandManager.THIS.handContainer.gameObject.SetActive(false);
        Crosshair2D.Instance.SetEnabled(false);

        TimeControl.forcedTimeScale = 0f;
    }

    public void ExitPhotoMode()
    {
        if(!IsPhotoModeActive()) { return; }

        // Returning first moves the main camera back to its old parent; it is still a child of the
        // photo camera until then, and destroying that object would destroy the main camera with
        // it.
        ReturnToStandardCamera();
        Destroy(PhotoModeCamera.gameObject);
        PhotoModeCamera = null;

        PlayerController.Instance.Unstop();
        HandManager.THIS.handContainer.gameObject.SetActive(true);
        Crosshair2D.Instance.SetEnabled(true);

        // Writes -1 back into forcedTimeScale, replacing the 0 set on entry.
        TimeControl.forcedTimeScale = -1f;
    }

    /// <summary>
    /// Photo mode counts as active exactly when a photo camera instance exists.
    /// </summary>
    public bool IsPhotoModeActive()
    {
        return PhotoModeCamera != null;
    }
}
