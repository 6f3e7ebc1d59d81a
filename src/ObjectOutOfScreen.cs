/*
 * Glides this object toward a target's position and eases its local rotation toward given angles.
 * Switch stores the target and angles and sets needswitch. Each Update then re-reads the target's
 * position, so a moving target is followed, and clears needswitch once both position and angles
 * are within 0.1.
 */
using UnityEngine;
using NORTERIX;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class ObjectOutOfScreen : MonoBehaviour {

    private Transform target;
    private Vector3 to;
    private Vector3 angle;
    [HideInInspector]
    public bool needswitch = false;

    private float x = 0, y = 0, z = 0;

    public void Switch(Transform tar,Vector3 a)
    {
        target = tar;
        to = target.position;
        angle = new Vector3(Mathf.Repeat(a.x, 360), Mathf.Repeat(a.y, 360), Mathf.Repeat(a.z, 360));
        needswitch = true;
    }

    void Update()
    {
        if (needswitch == true)
        {
            to = target.position;
            if (Vector3.Magnitude(transform.position - to) >= 0.1)
            {
                // Covers a fixed share of the remaining gap each frame: at 60 fps about 17%, so
                // the motion slows as it nears the target.
                transform.position = Vector3.Lerp(transform.position, to, 10 * Time.deltaTime);
            }
            if (Vector3.Magnitude(transform.localEulerAngles - angle) >= 0.1)
            {
            // Each axis steps at most 1000 degrees per second along the shorter way round the
            // circle.
            x = Mathf.MoveTowardsAngle(transform.localEulerAngles.x, angle.x, 1000 * Time.deltaTime);
            y = Mathf.MoveTowardsAngle(transform.localEulerAngles.y, angle.y, 1000 * Time.deltaTime);
            z = Mathf.MoveTowardsAngle(transform.localEulerAngles.z, angle.z, 1000 * Time.deltaTime);
            transform.localEulerAngles = new Vector3(x, y, z);         }
            if (Vector3.Magnitude(transform.position - to) < 0.1 && Vector3.Magnitude(transform.localEulerAngles - angle) < 0.1)
            {
                needswitch = false;
            }
        }
    }

}
