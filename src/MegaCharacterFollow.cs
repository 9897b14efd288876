/*
 * Keeps an object on a MegaShape path. At start, a Rigidbody, if present, is moved to the nearest
 * path point. After each frame's updates, the transform is snapped to that point at its own height
 * and can be turned to face along the path.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class MegaCharacterFollow : MonoBehaviour
{
    void Start()
    {
        if (!path)
        {
            return;
        }

        float time = 0.0f;
        Vector3 tangent = Vector3.zero;
        int cs = 0;
        Vector3 start = transform.position;
        Vector3 point = path.FindNearestPointWorld(start, 5, ref cs, ref tangent, ref time);

        Rigidbody rbody=this.GetComponent<Rigidbody>();

        if(rbody)
        {
            rbody.MovePosition(point);
        }
    }

    void LateUpdate()
    {
        if (path)
        {
            Vector3 start = transform.position;
            float time = 0.0f;
            Vector3 tangent = Vector3.zero;
            int cs = 0;
            Vector3 point = path.FindNearestPointWorld(start, 5, ref cs, ref tangent, ref time);

            if (rot)
            {
                // Samples the first spline just past the found time, so subtracting the point
                // gives the path's forward direction.
                Vector3 tan = path.splines[0].InterpCurve3D(time + 0.001f, true, ref cs);
                Quaternion localrot = Quaternion.Euler(rotate);
                tan = tan - point;
                Quaternion rotation = Quaternion.LookRotation(tan);
                // The path's world rotation goes first, then the Euler offset in rotate acts as a
                // local tweak.
                transform.rotation = (path.transform.rotation * rotation) * localrot;
            }

            // Keep y the same
            point.y = start.y;
            transform.position = point;
        }
    }

    public MegaShape path;
    public bool rot = false;
    public Vector3 rotate = Vector3.zero;
}
