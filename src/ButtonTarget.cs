/*
 * Gives a 3D button a separate clickable box. On Start it creates the box through ResourceSystem,
 * copies its own BoxCollider's center and size onto it, points the box at this transform and keeps
 * its own collider disabled every frame. Enabling, disabling and SetBoxVisible show or hide the
 * box, and destroying the button also destroys the box.
 */
using UnityEngine;
using NORTERIX;

public class ButtonTarget : MonoBehaviour {
    GameObject box;
    ButtonBoxFollow buttonBoxFollow;
    BoxCollider boxcollider;
    BoxCollider mycollider;

    private void Start() {
        InitParam();
        buttonBoxFollow.SetVisable(true);
        // The copied center and size are local values, so they fit because the box takes on this
        // transform's pose each frame.
        boxcollider.center = mycollider.center;
        boxcollider.size = mycollider.size;
        buttonBoxFollow.SetTarget(transform);
        // 控制button效果的CLOUD脚本,使button不绑定EventSystem
        mycollider.enabled = false;
    }

    void InitParam() {
        if (box == null) {
            box = ResourceSystem.Instance.GenerateButtonbox("buttonbox");
        }
        if (buttonBoxFollow == null) {
            buttonBoxFollow = box.GetComponent<ButtonBoxFollow>();
        }
        if (boxcollider == null) {
            boxcollider = box.GetComponent<BoxCollider>();
        }
        if (mycollider == null) {
            mycollider = GetComponent<BoxCollider>();
        }
    }

    private void Update()
    {
        // 控制button效果的CLOUD脚本,使button不绑定EventSystem
        if (mycollider.enabled == true)
        {
            mycollider.enabled = false;
        }
    }

    private void OnEnable()
    {
        // OnEnable can run before Start, while the box does not exist yet; Start then shows it.
        if (buttonBoxFollow != null)
        {
            buttonBoxFollow.SetVisable(true);
        }
    }

    private void OnDisable() {
        if (box != null)
        {
            if (buttonBoxFollow == null)
            {
                buttonBoxFollow = box.GetComponent<ButtonBoxFollow>();
            }
            buttonBoxFollow.SetVisable(false);
        }
    }

    private void OnDestroy() {
        // The box is reparented outside this hierarchy, so it is not destroyed together with the
        // button unless destroyed here.
        Destroy(box);
    }

    public void SetBoxVisible(bool show) {
        if (box != null)
        {
            if (buttonBoxFollow == null)
            {
                buttonBoxFollow = box.GetComponent<ButtonBoxFollow>();
            }
            buttonBoxFollow.SetVisable(show);
        }
    }

}
