/*
 * Turns touch gestures into camera motion for three view modes set by the To...View methods. In
 * mode 0 a one-finger drag turns the camera in place at the origin, and a pinch zooms between 60
 * and 80 degrees. In mode 1 a drag orbits the camera 15 units from the origin using the
 * accumulated X and Y angles, and a pinch zooms between 80 and 150. Mode 2 shows VRView instead of
 * this camera, and Update ignores touches. Pinch zoom measures against oldTouch1 and oldTouch2,
 * captured when the second finger goes down and refreshed every frame after.
 */
using UnityEngine;


public class FreeCamera : MonoBehaviour
{
    //声明视角旋转速度
    public float sensitivityX = 3F;
    public float sensitivityY = 3F;
    public GameObject VRView;

    /// <summary>
    /// Accumulated yaw (X) and pitch (Y) in degrees for mode 1. They are never reset, so the orbit
    /// resumes from the last angles.
    /// </summary>
    public float X, Y;
    private Touch oldTouch1;  //上次触摸点1(手指1)
    private Touch oldTouch2;  //上次触摸点2(手指2)

    // 0 第一视角
    // 1 全景视角
    // 2 VR视角
    public int ViewMode;

    /// <summary>
    /// Sets a wide 140 degree view from 15 units above the origin. The first drag afterwards
    /// replaces this rotation and position with the orbit computed from X and Y.
    /// </summary>
    public void ToAsteroidView()
    {
        ViewMode = 1;
        VRView.SetActive(false);
        this.GetComponent<Camera>().enabled = true;
        this.GetComponent<Camera>().fieldOfView = 140;
        this.transform.Rotate(0, 180, 0);
        this.transform.position = new Vector3(0, 15.0f, 0);
    }

    /// <summary>
    /// Only the mode, field of view and active camera change; the position returns to the origin on
    /// the next drag.
    /// </summary>
    public void ToFisheyeView()
    {
        ViewMode = 0;
        VRView.SetActive(false);
        this.GetComponent<Camera>().enabled = true;
        this.GetComponent<Camera>().fieldOfView = 80;
    }

    public void ToVRView()
    {
        ViewMode = 2;
        VRView.SetActive(true);
        // With this camera disabled, rendering is left to VRView.
        this.GetComponent<Camera>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        //视角移动
        //当是单点触碰的时候 ===> 进行上下左右的视角旋转

        if (ViewMode == 0)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    //视角左右的移动
                    float DeltaX = Input.GetAxis("Mouse X") * sensitivityX;

                    float DeltaY = Input.GetAxis("Mouse Y") * sensitivityY;

                    // Rotation is applied relative to the current orientation and the camera is
                    // pinned to the origin, so it turns on the spot.
                    this.transform.Rotate(-DeltaY, DeltaX, 0, Space.Self);
                    this.transform.position = Vector3.zero;
                    return;
                }
            }

            //视角的放大和缩小
            //当是双点触碰的时候 ===> 进行视角的放大和缩小
            if (Input.touchCount > 1)
            {
                //获取当前的触摸情况
                Touch NewTouch1 = Input.GetTouch(0);
                Touch NewTouch2 = Input.GetTouch(1);

                //比较差异，如果02有一个点不动，恒set到原始点
                if (NewTouch2.phase == TouchPhase.Began)
                {
                    // Storing both touches on the second finger's first frame gives a fresh
                    // baseline, so the zoom does not jump from stale positions.
                    oldTouch2 = NewTouch2;
                    oldTouch1 = NewTouch1;
                    return;
                }

                //计算之前两只手指点距离
                float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);

                //计算当前两只手指的距离
                float newDistance = Vector2.Distance(NewTouch1.position, NewTouch2.position);

                //距离差
                float offset = newDistance - oldDistance;

                //获取缩放因子
                float scaleFactor = offset / 200f;

                //最后，对视图视角进行变更
                float fieldOfView = this.GetComponent<Camera>().fieldOfView;
                // Spreading the fingers from 300 to 500 pixels apart gives an offset of 200 and a
                // scale factor of 1, narrowing the view by 1 degree (zoom in). Pinching them
                // together widens it.
                fieldOfView = fieldOfView - scaleFactor;
                if (fieldOfView < 60)
                {
                    fieldOfView = 60;
                }
                if (fieldOfView > 80)
                {
                    fieldOfView = 80;
                }
                this.GetComponent<Camera>().fieldOfView = fieldOfView;

                // The next frame measures from these positions.
                oldTouch1 = NewTouch1;
                oldTouch2 = NewTouch2;
            }
        }
        else if(ViewMode == 1)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    //视角左右的移动
                    Y += Input.GetAxis("Mouse Y") * sensitivityY;

                    X += Input.GetAxis("Mouse X") * sensitivityX;

                    //这些都是计算的角度的值，然后进行赋值
                    Quaternion quaternion = Quaternion.Euler(-Y, X, 0);

                    //计算的点是（0,0,-15） ===> x:源点在x轴上所进行的加减 ===> z:缩小放大(设定了一个为负数)
                    Vector3 vector3 = new Vector3(0, 0, -15);

                    //赋值
                    this.transform.rotation = quaternion;

                    // Rotating (0,0,-15) by the same quaternion keeps the camera 15 units from the
                    // origin and facing it, on a sphere around it.
                    this.transform.position = quaternion * vector3;
                    return;
                }
            }
           
            //视角的放大和缩小
            //当是双点触碰的时候 ===> 进行视角的放大和缩小
            if (Input.touchCount == 2)
            {
                //获取当前的触摸情况
                Touch NewTouch1 = Input.GetTouch(0);
                // Unlike mode 0, this branch runs only for exactly two touches, so a third finger
                // stops the zoom.
                Touch NewTouch2 = Input.GetTouch(1);

                //比较差异，如果02有一个点不动，恒set到原始点
                if (NewTouch2.phase == TouchPhase.Began)
                {
                    oldTouch2 = NewTouch2;
                    oldTouch1 = NewTouch1;
                    return;
                }

                //计算之前两只手指点距离
                float oldDistance = Vector2.Distance(oldTouch1.position, oldTouch2.position);

                //计算当前两只手指的距离
                float newDistance = Vector2.Distance(NewTouch1.position, NewTouch2.position);

                //距离差
                float offset = newDistance - oldDistance;

                //获取缩放因子
                float scaleFactor = offset / 200f;

                //最后，对视图视角进行变更
                float fieldOfView = this.GetComponent<Camera>().fieldOfView;
                fieldOfView = fieldOfView - scaleFactor;
                // Mode 1 allows a wider range, 80 to 150 degrees, than mode 0.
                if (fieldOfView < 80)
                {
                    fieldOfView = 80;
                }
                if (fieldOfView > 150)
                {
                    fieldOfView = 150;
                }
                this.GetComponent<Camera>().fieldOfView = fieldOfView;

                // The next frame measures from these positions.
                oldTouch1 = NewTouch1;
                oldTouch2 = NewTouch2;
            }
        }

    }
}
