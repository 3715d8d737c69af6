/*
 * Rotates TargetObject by 90 degrees about RotateAxis, through its bounding-box center, each time
 * the scene object named "Toggle" turns on. A held toggle does not keep rotating it. It logs
 * Cube0's center before and after each turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class testRoll : MonoBehaviour
{
    [SerializeField, Tooltip("ターゲットオブジェクト")]
    private GameObject TargetObject;
    private void Update()
    {
        if (TargetObject == null)
        {
            //ターゲットオブジェクトがない場合処理を中断します
            return;
        }

        // Looked up by name every frame, so the scene needs exactly such an object with a Toggle
        // component.
        if (GameObject.Find("Toggle").GetComponent<Toggle>().isOn)
        {
            //90度回転
            if (state!=0)
            {
                Debug.Log("X");
                Debug.Log(GetCenterPosition(Cube0.transform));
                // RotateAround turns in world space around a line through the given point, here
                // the center of the target's merged bounds.
                TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), RotateAxis, 90.0f);
                Debug.Log(GetCenterPosition(Cube0.transform));

            }
            state =0;
                      
        }
        else
        {
            // Re-arms the rotation for the next time the toggle turns on.
            state = -1;
        }


    }

    [SerializeField, Tooltip("回転軸")]
    private Vector3 RotateAxis = Vector3.up;

    [SerializeField, Tooltip("速度係数")]
    private float SpeedFactor = 0.1f;
    int state = -1;


    public GameObject Cube0;
    public GameObject Cube1;


    /// <summary>
    /// Same merged-bounds center as Viewer.GetCenterPosition: the midpoint of the smallest box
    /// enclosing every child collider and renderer, inactive ones included, or the transform
    /// position when there are none.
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
