/*
 * Moves a game camera after a target transform by mapping the target's x/z position, clamped to
 * fixed bounds, onto camera position and tilt, and also runs scripted path moves, shake, fades, a
 * logo and screen captures. Start must run first, because it resolves the camera and fade image
 * and sets originPos, the base for every range calculation. After CameraOnCharacter sets a target
 * and behavior, each unpaused Update eases the camera toward nextPos and then eases its rotation.
 * SlowMoActionCam hands the camera to a LeanTween path and turns following off, though
 * alwaysfolllowcharacter turns it back on every frame. Captures go into one static RenderTexture
 * shared by every instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public enum CameraBehavior
{ 
    CAMERA_ON_BEIGN,
    CAMERA_ON_NORMAL,
    CAMERA_ON_CUSTOM,
    /// <summary>
    /// Shares its value with CAMERA_ON_BEIGN, so Update treats the two the same; CAMERA_ON_CUSTOM
    /// matches neither branch there, so only rotation runs for it.
    /// </summary>
    CAMERA_ON_SERVE = CAMERA_ON_BEIGN,
}

public class GameCameraManager : MonoBehaviour
{
    public Camera GameCamera;                       //把camera綁進來
    public float DistanceBetweenTarget = 14f;       //鏡頭跟勇者的距離, 改這個會影響相機與其他數值的參數
    public float FollowCameraSensitive = 0.25f;     //調整相機往一個方向跟隨的細膩度
    public float FrontCameraRange = 1.03f;          //前進時的距離量
    public float BackCameraRange = 1.67f;           //後退時的距離量
    /// <summary>
    /// Never assigned here, so it stays 0 and the front edge of the target's z range sits at z = 0.
    /// </summary>
    float frontObjectMoveRange;
    /// <summary>
    /// Used negated, so with frontObjectMoveRange at 0 the target's z range runs from -9.1 to 0.
    /// </summary>
    float backObjectMoveRange = 9.1f;
    public float LeftCameraRange = 0.1f;            //左移時的距離量
    public float RightCameraRange = 0.1f;           //右移時的距離量
    /// <summary>
    /// Left and right edges of the target's x range, shared by the x position mapping and the yaw
    /// calculation.
    /// </summary>
    float leftObjectMoveRange = -5.32f;
    float rightObjectMoveRange = 5.32f;
    public float SnapFront = 2f;                    //為快令鏡頭可以後靠回來, 而偷偷加大的前界, 實際邊界為 FrontObejctMoveRange + SnapFront. 左右已被畫面吞掉了. 這邊沒直接做了.
    public float SnapBack = 2f;                     //同上
    public float LeftRotate = 0.15f;                //觸發點 在實際依據 RotateDegree 與 LeftCameraRange 計算轉多少, 小於0.15就不轉
    public float RightRotate = 0.85f;               //觸發點 在實際依據 RotateDegree 與 RightCameraRange 計算轉多少, 大於0.85就不轉
    public float RotateDegree = 10f;                //左最多轉10度
    public bool AlllowRotation = true;              //攝影機跟隨角色的時候要不要稍微轉動讓裡面比較帥
    public float smoothMovement = 1.5f;             //攝影機移動速度
    public float smoothRotation = 3f;               //攝影機轉動速度
    public float UpCameraRange = 5.75f;             //上移時的距離量
    public float DownCameraRange = 4.9f;            //下移時的距離量
    public float UpRotate = 19.15f;                 //觸發點
    public float DownRotate = 16.17f;               //觸發點

    [Header(" ")]
    public float shakeDuration = 0.25f;             // Time the Camera Shake effect will last   
    public float magnitudeX = 0.1f;                 // X-axis  Displacement will move around by randomly
    public float magnitudeY = 0.1f;                 // Y-axis  intensity of the shake

    Transform target;                               //目標
    bool followGameObject;                          //是否進入追隨
    float delayFollowCamera;                        //延遲相機追隨, 讓相機到定位後才追隨角色
    Vector3 originPos;                              //攝影機原始位置
    Vector3 nextPos;                                //下一個待移動的攝影機位置(根據角色 / or 根據地圖卷軸給的訊號)
    public Transform CameraTrans1;                  //原始相機位置
    public CameraFading cameraFading;               //攝影機變暗變亮黑用
    public Image blackFadingImage;
    bool isTimeStop;                                //暫停攝影機移動
    public bool alwaysfolllowcharacter;
    CameraBehavior CamBehavior;                     //攝影機的兩種跟隨行為設定
    /// <summary>
    /// Pauses or resumes only a tween already running on the camera object; the Shake coroutine
    /// also checks this flag and stops advancing while it is set.
    /// </summary>
    public bool IsTimeStop { get { return isTimeStop; } 
        set { 
            isTimeStop = value;
            if (LeanTween.isTweening(GameCamera.gameObject)) {
                if (isTimeStop) LeanTween.pause(GameCamera.gameObject);
                else LeanTween.resume(GameCamera.gameObject);
            }
        } }

    [SerializeField]
    AutoHideObject LogoAnimation;
    static RenderTexture screenshot;

    void Start()
    {
        if (cameraFading == null) cameraFading = gameObject.GetComponent<CameraFading>();
        if (blackFadingImage == null) blackFadingImage = GameObject.Find("InGameCanvas/FadeBlackImage").GetComponent<Image>();
        if (blackFadingImage != null) cameraFading.SetFadeImage = blackFadingImage;
        if (GameCamera == null) GameCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        // Taken once here; every later range calculation offsets from this position.
        if (CameraTrans1 == null) originPos = GameCamera.transform.position;
        else originPos = CameraTrans1.position;
    }

    void Update()   //攝影機永遠追隨角色
    {
        if (!IsTimeStop) {
            if (alwaysfolllowcharacter) followGameObject = true;
            if (followGameObject && target != null)
            {
                if (CamBehavior == CameraBehavior.CAMERA_ON_NORMAL) CameraFollowCharacter(target);
                else if (CamBehavior == CameraBehavior.CAMERA_ON_BEIGN) CameraOnBeign(target);
                if (AlllowRotation) CameraRotation();
            }
        }
    }

    /// <summary>
    /// Uses the sign of forward.z, e.g. a camera looking down +z gives 1; a forward vector with z
    /// exactly 0 gives 0, which collapses the z bounds in the range methods.
    /// </summary>
    float CheckDirection(Transform _origin)                 //檢查這次是往前還是往後, 依據跟著的勇者去動相機. 
    {
        if (_origin.forward.z > 0)
        { return 1f;}
        if (_origin.forward.z < 0)
        { return -1f;}
        return 0f;
    }
    
    /// <summary>
    /// Only stores the target and behavior; movement begins on the next unpaused Update.
    /// </summary>
    public void CameraOnCharacter(CameraBehavior _behavior, Transform newTarget, float transitionTime, float _delay = 0f)
    {
        target = newTarget;
        followGameObject = true;
        CamBehavior = _behavior;
    }

    void CameraFollowCharacter(Transform newTarget)
    {
        float _direction = CheckDirection(GameCamera.transform);
        nextPos.x = CameraMoveRangeX(newTarget.position.x);
        nextPos.y = CameraMoveRangeY(_direction, newTarget.position.z);
        nextPos.z = CameraMoveRangeZ(_direction, newTarget.position.z);
        // Eases a fraction smoothMovement * deltaTime of the remaining gap each frame, about 0.025
        // at 60 fps; Lerp clamps that fraction, so a frame longer than 1/1.5 seconds snaps
        // straight to nextPos.
        GameCamera.transform.position = Vector3.Lerp(GameCamera.transform.position, nextPos, smoothMovement * Time.deltaTime);
    }

    /// <summary>
    /// Only height follows the target; x is pinned to world 0, and z is held where the follow mode
    /// would put it for a target at the front bound.
    /// </summary>
    void CameraOnBeign(Transform newTarget)
    {
        float _direction = CheckDirection(GameCamera.transform);
        nextPos.y = CameraMoveRangeY(_direction, newTarget.position.z);
        nextPos = new Vector3(0, nextPos.y, originPos.z + _direction * FrontCameraRange);
        GameCamera.transform.position = Vector3.Lerp(GameCamera.transform.position, nextPos, smoothMovement * Time.deltaTime);
    }

    public void AllowRotation()
    {
        AlllowRotation = !AlllowRotation;
    }


    public void FollowCharacter()
    {
        alwaysfolllowcharacter = !alwaysfolllowcharacter;
    }

    /// <summary>
    /// Yaw comes from the target's x within its bounds, and pitch from its z within -9.1..0. E.g. x
    /// = -5.32 gives _intX = 0 and a yaw of 10 degrees, which falls to 0 at _intX = 0.15, while z =
    /// -9.1 gives a pitch of 16.17 and z = 0 gives 19.15.
    /// </summary>
    void CameraRotation()
    {
        float _intX = Mathf.InverseLerp(leftObjectMoveRange, rightObjectMoveRange, target.position.x);                                              //計算x軸 (左右) 的轉動度
        float _intZ = Mathf.InverseLerp(backObjectMoveRange * -1, frontObjectMoveRange * -1, target.position.z);                                   //計算y軸 (前後) 的轉動度
        Vector3 _rotateNowX;
        if (_intX <= LeftRotate)                                                                                                        //如果勇者站在觸發藍幕的左後方, 則攝影機向左後轉
        {
            // Keeps this object's current x euler angle, so only yaw changes on it.
            _rotateNowX = new Vector3(this.gameObject.transform.eulerAngles.x, Mathf.Lerp(RotateDegree, 0, Mathf.InverseLerp(0, LeftRotate, _intX)), 0);
        }
        else if (_intX >= RightRotate)                                                                                                  //如果勇者站在觸發藍幕的右後方, 則攝影機向右後轉
        {
            _rotateNowX = new Vector3(this.gameObject.transform.eulerAngles.x, Mathf.Lerp(0, -RotateDegree, Mathf.InverseLerp(RightRotate, 1, _intX)), 0);
        }
        else
        {
            _rotateNowX = new Vector3(this.gameObject.transform.eulerAngles.x, 0, 0);
        }
        // Carries the same yaw as _rotateNowX, so the camera's target rotation holds both pitch
        // and yaw.
        Vector3 _rotateNowZ = new Vector3(Mathf.Lerp(DownRotate, UpRotate, _intZ), _rotateNowX.y, 0);
        Quaternion _rotateQuano = Quaternion.Euler(_rotateNowX);
        Quaternion _rotateQuanoX = Quaternion.Euler(_rotateNowZ);
        // The names are crossed: the camera gets the quaternion built from _rotateNowZ, and this
        // object gets the one built from _rotateNowX.
        GameCamera.transform.rotation = Quaternion.Lerp(GameCamera.transform.rotation, _rotateQuanoX, smoothRotation * Time.deltaTime);
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, _rotateQuano, smoothRotation * Time.deltaTime);
    }

    float CameraMoveRangeX(float _nextPosX)                                     //攝影機X軸計算
    {
        // Both ends add their range to originPos.x, so with both ranges at 0.1 the result is
        // always originPos.x + 0.1, and x only follows the target when the two ranges differ.
        return Mathf.Lerp(originPos.x + LeftCameraRange, originPos.x + RightCameraRange, Mathf.InverseLerp(leftObjectMoveRange , rightObjectMoveRange , _nextPosX));
    }

    float CameraMoveRangeZ(float _direction , float _nextPosZ)                  //攝影機Z軸. 改最後幾和數字是因為在上方或下方時，要讓攝影機追隨更遠或更近
    {
        // With direction 1 the bounds are -2 and -7.1: a target at z = -2 gives originPos.z +
        // 1.03, one at -7.1 gives originPos.z - 1.67, and one at -4.55 gives originPos.z - 0.32.
        // Direction -1 mirrors the bounds to +2 and +7.1.
        return Mathf.Lerp(originPos.z + _direction * FrontCameraRange , originPos.z - _direction * BackCameraRange , Mathf.InverseLerp((frontObjectMoveRange + SnapFront) * (_direction * -1) , (backObjectMoveRange - SnapBack) * (_direction * -1)  , _nextPosZ));
    }

    float CameraMoveRangeY(float _direction, float _nextPosY)                   //攝影機Y軸
    {
        // Gives an absolute height rather than an offset from originPos. With direction 1, a
        // target at z = -7.1 gives 4.9 and one at -2 gives 5.75, clamped beyond those bounds.
        return Mathf.Lerp(DownCameraRange, UpCameraRange, Mathf.InverseLerp((backObjectMoveRange - SnapBack) * (_direction * -1), (frontObjectMoveRange + SnapFront) * (_direction * -1), _nextPosY));
    }

    /// <summary>
    /// Returns a bearing in degrees from +z toward +x, wrapped to 0..360, e.g. a target straight
    /// along -x gives -90 + 360 = 270.
    /// </summary>
    float FindDirection(Vector3 _origin, Vector3 _target)                       //依據結果, 決定攝影機是應該轉 "主角跑到的位置轉去" 或 "主角原本的位置轉去"
    {
        Vector3 _direction = new Vector3();
        _direction = _target - _origin;

        float _dir = Mathf.Atan2(_direction.x, _direction.z) * Mathf.Rad2Deg;
        if (_dir < 0) { _dir += 360; }

        return _dir;
    }

    public void SlowMoActionCam(Vector3 _currentTarget , Vector3 _newTarget , float _transitionTime , float _delay)     //自訂攝影機
    {    
        // Stops any earlier tween first so two paths do not drive the camera at once.
        LeanTween.cancel(GameCamera.gameObject);
        Vector3 [] path = new Vector3[4];   //為自訂攝影機加移動路徑, ex : 正常攝影機 -> 自訂攝影機 -> 正常攝影機 要讓攝影機"柔和"移動的點

        int _direction = 1;
        // Makes the path heights step down from originPos when the new target is at or below it.
        if (originPos.y >= _newTarget.y) { _direction = -1; }

        path[0] = GameCamera.transform.position;
        // E.g. originPos.y = 6 and _newTarget.y = 2 give direction -1, so path[1].y = 5 and
        // path[3].y = 4.4; with forward.z = 1, path[1].z is -10.5 minus the current target's
        // absolute z.
        path[1] = new Vector3((_currentTarget.x + originPos.x) * 0.75f,
                               originPos.y + Mathf.Abs((originPos.y - _newTarget.y)) * 0.25f * _direction,
                               -GameCamera.transform.forward.z * (DistanceBetweenTarget * 0.75f) - Mathf.Abs(_currentTarget.z) * 1f);
                                                                                                                //自訂攝影機的三個點
        path[3] = new Vector3((_newTarget.x + originPos.x) * 0.75f , 
                               originPos.y + Mathf.Abs((originPos.y - _newTarget.y)) * 0.4f * _direction,
                               -GameCamera.transform.forward.z * (DistanceBetweenTarget * 0.6f) - Mathf.Abs(_newTarget.z) * 1f);

        // The third point lies 30% of the way from path[1] to path[3].
        path[2] = Vector3.Lerp(path[1] , path[3] , 0.3f);

        LeanTween.move(GameCamera.gameObject, path, _transitionTime).setEase(LeanTweenType.easeOutQuart).setDelay(_delay);
        // Set right away, so Update stops moving the camera even while the tween is still waiting
        // out its delay.
        followGameObject = false;
    }

    public void CameraShake()       //攝影機震動 用LeanTween也能做到, 但這麼做就是想要感覺.
    {
        StartCoroutine(Shake(shakeDuration, magnitudeX , magnitudeY));
    }
    public void CameraShake(float duration, float magnitudeX, float magnitudeY)     //可以客製的相機震動
    {
        StartCoroutine(Shake(duration, magnitudeX, magnitudeY));
    }

    IEnumerator Shake(float duration , float magnitudeX , float magnitudeY)
    {
        float elapsed = 0.0f;
        Vector3 originalCamPos = GameCamera.transform.position;

        while (elapsed < duration)
        {
            if (!IsTimeStop)
            {
                elapsed += Time.deltaTime;

                float percentComplete = elapsed / duration;
                // Holds at 1 for the first 75% of the duration, then falls linearly to 0, e.g.
                // 87.5% done gives 0.5.
                float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

                // map value to [-1, 1]
                float x = Random.value * 2.0f - 1.0f;
                float y = Random.value * 2.0f - 1.0f;
                x *= magnitudeX * damper;
                y *= magnitudeY * damper;
                // Each offset is applied to the start position, so the jitter never drifts and z
                // is left alone.
                GameCamera.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
            }
            yield return null;
        }
        // Snaps back to the position captured when the shake began; a duration of 0 or less skips
        // the loop and does only this.
        GameCamera.transform.position = originalCamPos;

    }

    public void BlackScreenFadeIn(float _duration)      //慢慢變暗
    {
        cameraFading.FadeIn(_duration);
    }

    /// <summary>
    /// Returns the delegate as it is now; adding handlers to the returned value does not change the
    /// one stored in cameraFading.
    /// </summary>
    public System.Action BlackScreenOnFadeIn()
    {
        return cameraFading.onFadeIn;
    }

    public void BlackScreenFadeOut(float _duration)     //慢慢變亮
    {
        cameraFading.FadeOut(_duration);
    }

    public System.Action BlackScreenOnFadeOut()
    {
        return cameraFading.onFadeOut;
    }

    public void PlayLogoAnimation()     //歡迎帥弟來到玩帥遊戲
    {
        LogoAnimation.Reset();
        LogoAnimation.gameObject.SetActive(true);
    }

    /// <summary>
    /// Applies the CameraOnBeign position at once instead of easing toward it, and stops following.
    /// </summary>
    public void ResetCamera(Transform newTarget)
    {
        float _direction = CheckDirection(GameCamera.transform);
        nextPos.y = CameraMoveRangeY(_direction, newTarget.position.z);
        nextPos = new Vector3(0, nextPos.y, originPos.z + _direction * FrontCameraRange);
        GameCamera.transform.position = nextPos;
        followGameObject = false;
    }

    /// <summary>
    /// Blit scales the capture to the requested size; the temporary copy belongs to the caller and
    /// should go back through RenderTexture.ReleaseTemporary. Without a capture this returns null.
    /// </summary>
    public RenderTexture GetLastCapture(int width, int height)
    {
        if (screenshot != null)
        {
            RenderTexture rt = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGB32);
            Graphics.Blit(screenshot, rt);
            return rt;
        }
        return screenshot;
    }

    /// <summary>
    /// By default returns the shared texture itself, which the next capture overwrites; passing
    /// false gives a temporary copy instead.
    /// </summary>
    public RenderTexture GetLastCapture(bool reference = true)
    {
        if (screenshot != null && !reference)
        {
            RenderTexture rt = RenderTexture.GetTemporary(screenshot.width, screenshot.height, 24, RenderTextureFormat.ARGB32);
            Graphics.Blit(screenshot, rt);
            return rt;
        }
        return screenshot;
    }

    public bool HasScreenCapture()
    {
        return (screenshot != null);
    }

    public void CaptureScreen(float delay = 0f)
    {
        StartCoroutine(CaptureScreenSequence(delay));
    }

    IEnumerator CaptureScreenSequence(float delay)
    {
        if (screenshot == null)
        {
            // Created only once, so a later change in screen size keeps the first size.
            screenshot = new RenderTexture((int)(Screen.width * SocialManager.SCREENSHOT_SAMPLE_RATE), 
                                           (int)(Screen.height * SocialManager.SCREENSHOT_SAMPLE_RATE), 24);
        }

        // WaitForSeconds counts scaled time, so time scale changes stretch this delay.
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        yield return new WaitForEndOfFrame();

        // Renders one frame into the texture, then clears targetTexture so the camera draws to the
        // screen again.
        GameCamera.targetTexture = screenshot;
        GameCamera.Render();
        GameCamera.targetTexture = null;

        //capture done
    }
}
