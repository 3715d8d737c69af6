/*
 * Orbits the main camera around a target object from spherical coordinates, once the ObjGen
 * object's TESTOBJGEN startkey is true. The nested ViewerPoint holds the radius and two angles,
 * turns mouse and key input into changes of them, and places the camera at the target's
 * bounding-box center plus that offset. Viewer.Update creates the ViewerPoint on the first frame
 * and forwards input every frame. It also watches its public target field: when something else
 * changes it, Viewer retargets the camera, resets the view, whitens the previous target and
 * renames the ThisTarget label.
 */
using UnityEngine;
using UnityEngine.UI;


    public class Viewer : MonoBehaviour
    {
        private class ViewerPoint
        {
            public float phai;//xz平面上のアーク角度
            private Vector3 baseMousePos;
            private Transform target;
            public GameObject Camerapos;
            /// <summary>
            /// Radians per pixel of mouse drag, horizontal and vertical.
            /// </summary>
            public float swipeMoveSpeedX = 0.002f;
            public float swipeMoveSpeedY = 0.001f;
            /// <summary>
            /// Polar angle from the +y axis; π/2 puts the camera level with the target's center.
            /// </summary>
            public float theta = (float)(90.0f / 180.0f * System.Math.PI);
            public float r = 5.0f;
            /// <summary>
            /// Distance added or removed by one zoom step.
            /// </summary>
            public float diffR = 1.0f;

            /// <summary>
            /// Starts on the BRAINPos object and writes its name into the ThisTarget label.
            /// </summary>
            public ViewerPoint()
            {
                Camerapos = GameObject.FindGameObjectWithTag("MainCamera");
                target = GameObject.Find("BRAINPos").transform;

            //thistarget
            GameObject.Find("ThisTarget").GetComponent<Text>().text = target.name;
        }

            public void ButtonOperation()
            {
                // Recording the press position first makes the drag deltas start from zero instead
                // of from wherever the mouse was last seen.
                if (Input.GetMouseButtonDown(1))
                {
                    iniMousePos();
                }
                //回転
                if (Input.GetMouseButton(1))
                {
                    UpdateRollPosition();
                }


                //手動ズーム
                if (Input.GetKeyDown(KeyCode.Q))
                {
                    UpdateZoomPosition("zmout");
                }
                else if (Input.GetKeyDown(KeyCode.W))
                {
                    UpdateZoomPosition("zmin");  
                }
                
                //マウスホイールzoom
                if (!GameObject.FindGameObjectWithTag("ScrollView").GetComponent<mouseOver>().hover)
                {
                    float _scroll = Input.GetAxis("Mouse ScrollWheel");
                    if (_scroll > 0)
                    {
                        UpdateZoomPosition("zmin");
                    }
                    if (_scroll < 0)
                    {
                        UpdateZoomPosition("zmout");
                    }
                }
            
                // A middle click returns to BRAINPos, first whitening the previous target's
                // material when it was something else.
                if (Input.GetMouseButtonDown(2))
                {
                    if (target!= GameObject.Find("BRAINPos").transform)
                    {
                        target.GetComponent<MeshRenderer>().material.color = Color.white;
                    }
                    target = GameObject.Find("BRAINPos").transform;
                    GameObject.Find("ThisTarget").GetComponent<Text>().text = target.name;
                    ResetPosition();
                }


            }

            public void iniMousePos()
            {
                baseMousePos = Input.mousePosition;

            }

        /// <summary>
        /// "zmout" adds diffR and "zmin" subtracts it; any other string does nothing. Zooming in
        /// only applies while the result stays above 0.001. With r = 1 and diffR = 1 the result is
        /// 0, so r stays 1 and the radius never reaches zero.
        /// </summary>
        public void UpdateZoomPosition(string zoom)
        {
            if (zoom == "zmout")
            {
                r = r + diffR;
                UpdatePosition();
            }
            if (zoom =="zmin")
            {
                if (r - diffR > 0.001)
                {
                    r = r - diffR;
                }
                UpdatePosition();
            }
         
            return;
        }

        /// <summary>
        /// Uses the per-frame mouse delta: horizontal pixels drive phai and vertical pixels drive
        /// theta. Example: a 100 px move to the right changes phai by -100 × 0.002 = -0.2 rad.
        /// Resetting baseMousePos at the end makes the next frame measure only new motion.
        /// </summary>
        public void UpdateRollPosition()
            {


                //マウスの位置ベクトル[px]を取得
                Vector3 mousePos = Input.mousePosition;

                //基準位置からの相対位置を計算[px]
                Vector3 diffMousePos = mousePos - baseMousePos;

                //極角(theta),方位角(phai)の移動量を計算
                float move_theta = -diffMousePos.x * swipeMoveSpeedX;
                float move_phai = diffMousePos.y * swipeMoveSpeedY;

                theta = theta + move_phai;
                phai = phai + move_theta;

                //位置を更新
                UpdatePosition();

                //ベース位置を更新
                baseMousePos = mousePos;


            }

            public void ResetPosition()
            {
                theta = (float)(90.0f / 180.0f * System.Math.PI);
                phai = 0.0f;
                r = 5;
                UpdatePosition();

            }

            /// <summary>
            /// Clamps theta to [0, π] so the camera stops at the poles instead of flipping over. It
            /// then converts to Cartesian with y up. Example: r = 5, theta = π/2, phai = 0 gives
            /// the offset (5, 0, 0).
            /// </summary>
            public void UpdatePosition()
            {
                //正面注視のための個別判定
                if (theta < 0)
                {
                    theta = 0;

                }

                if (theta > Mathf.PI)
                {
                    theta = Mathf.PI;
                }




                float x = r * Mathf.Sin(theta) * Mathf.Cos(phai);
                float y = r * Mathf.Cos(theta);
                float z = r * Mathf.Sin(theta) * Mathf.Sin(phai);

                Vector3 pos = new Vector3(x, y, z);
                pos = pos + GetCenterPosition(target);
                Camerapos.transform.position = pos;
                Camerapos.transform.LookAt(GetCenterPosition(target));

            }
            //targetの設定
            public GameObject GetSetTarget
            {
                set { target = value.transform; }
            }
        }

        private int loopcount;
        private ViewerPoint pointviewer;
        public GameObject target;
        /// <summary>
        /// Holds the previous frame's target, so a difference from target means another script
        /// changed it this frame.
        /// </summary>
        public GameObject reftarget;
        /// <summary>
        /// The BRAINPos object, which is never whitened when the camera leaves it.
        /// </summary>
        public GameObject initarget;

        void Start()
        {

        }

        // Update is called once per frame

        void Update()
        {
            if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
            {

            //ViewerPointによる視点操作
            if (loopcount == 0)
            {
                pointviewer = new ViewerPoint();
                target = GameObject.Find("BRAINPos");//初期target
                reftarget = target;
                initarget = target;
                  pointviewer.ResetPosition();
            }
            //保持中に読み込まれた時用
            if (loopcount == 1)
            {
                pointviewer.ResetPosition();
            }
            loopcount++;
            pointviewer.ButtonOperation();
            // Mirrors the middle-click reset inside ButtonOperation so the change check below does
            // not fire for it.
            if (Input.GetMouseButtonDown(2)) { target = initarget; reftarget = initarget; }//BRAINPosに戻した時
            // Runs every frame, so the camera follows a target that moves.
            pointviewer.UpdatePosition();

            //見てるもの変更/変更時初期化
            if (reftarget != target)
            {
                pointviewer.GetSetTarget = target;
                pointviewer.ResetPosition();
                if (reftarget!= initarget)
                {
                    reftarget.GetComponent<MeshRenderer>().material.color = Color.white;
                }

                //ThisTargetのChange
                GameObject.Find("ThisTarget").GetComponent<Text>().text = target.transform.parent.name;

            }
            reftarget = target;
            }
        }

    /// <summary>
    /// Returns the center of the axis-aligned box that encloses the bounds of every collider and
    /// renderer on the target and its children, inactive ones included. With none of either it
    /// returns the transform position. Example: bounds centered at x = 0 and x = 4, each 2 wide,
    /// give min -1, max 5 and center 2.
    /// </summary>
    public static Vector3 GetCenterPosition(Transform target)
    {
        Collider[] colliders = target.GetComponentsInChildren<Collider>(true);
        Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);
        if (colliders.Length == 0 && renderers.Length == 0) return target.position;
        bool isFirst = false;
        Vector3 allMin = Vector3.zero;
        Vector3 allMax = Vector3.zero;
        for (int i = 0; i < colliders.Length; i++)
        {
            Bounds bound = colliders[i].bounds;
            Vector3 center = bound.center;
            Vector3 extents = bound.size / 2.0f;

            // The first bound seeds min and max, so the zero starting values never enter the
            // result.
            if (!isFirst)
            {
                allMin.x = center.x - extents.x;
                allMin.y = center.y - extents.y;
                allMin.z = center.z - extents.z;

                allMax.x = center.x + extents.x;
                allMax.y = center.y + extents.y;
                allMax.z = center.z + extents.z;

                isFirst = true;
            }
            else
            {
                if (allMin.x > center.x - extents.x) allMin.x = center.x - extents.x;
                if (allMin.y > center.y - extents.y) allMin.y = center.y - extents.y;
                if (allMin.z > center.z - extents.z) allMin.z = center.z - extents.z;

                if (allMax.x < center.x + extents.x) allMax.x = center.x + extents.x;
                if (allMax.y < center.y + extents.y) allMax.y = center.y + extents.y;
                if (allMax.z < center.z + extents.z) allMax.z = center.z + extents.z;
            }
        }
        for (int i = 0; i < renderers.Length; i++)
        {
            Bounds bound = renderers[i].bounds;
            Vector3 center = bound.center;
            Vector3 extents = bound.size / 2.0f;

            if (!isFirst)
            {
                allMin.x = center.x - extents.x;
                allMin.y = center.y - extents.y;
                allMin.z = center.z - extents.z;

                allMax.x = center.x + extents.x;
                allMax.y = center.y + extents.y;
                allMax.z = center.z + extents.z;

                isFirst = true;
            }
            else
            {
                if (allMin.x > center.x - extents.x) allMin.x = center.x - extents.x;
                if (allMin.y > center.y - extents.y) allMin.y = center.y - extents.y;
                if (allMin.z > center.z - extents.z) allMin.z = center.z - extents.z;

                if (allMax.x < center.x + extents.x) allMax.x = center.x + extents.x;
                if (allMax.y < center.y + extents.y) allMax.y = center.y + extents.y;
                if (allMax.z < center.z + extents.z) allMax.z = center.z + extents.z;
            }
        }
        return (allMin + allMax) / 2.0f;
    }

}
