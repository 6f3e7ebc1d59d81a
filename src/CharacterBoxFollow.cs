/*
 * Keeps a clickable box lined up with a target transform and forwards taps on it to the character
 * system. Each frame Update re-parents the box under the target's grandparent, or one level higher
 * when the target is named "ql", then copies the target's world position, scale and local
 * rotation. Start adds a pointer-click entry to the attached EventTrigger, and OnClick plays the
 * common click sound and passes the target's object to CharacterSystem.OnObjectClick. SetTarget
 * must have been called before a click arrives, because OnClick reads target without checking it.
 */
using UnityEngine;
using NORTERIX;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class CharacterBoxFollow : MonoBehaviour {

    private Transform target;
    private EventTrigger trigger;

    public void SetTarget(Transform trans)
    {
        target = trans;
    }

    public void SetVisable(bool show)
    {
        gameObject.SetActive(show);
    }

    void Update() {
        if (target != null) {
            // 平移跟随
            if (target.gameObject.name == "ql") {
                // For "ql" the box goes one level further up, so the scale and rotation copied
                // below are relative to that same ancestor.
                transform.transform.SetParent(target.parent.parent.parent);
            } else {
                transform.transform.SetParent(target.parent.parent);
            }
            transform.position = target.position;
            // 缩放
            if (target.gameObject.name == "ql") {
                // The "ql" case takes its scale from the target's parent to match the extra level
                // of parenting.
                transform.localScale = target.parent.localScale;
            } else {
                transform.localScale = target.localScale;
            }
            // 旋转
            transform.localEulerAngles = target.localEulerAngles;
        }
    }

    void Start () {
        UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(OnClick);
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(callback);
        trigger = GetComponent<EventTrigger>();
        // The object needs an EventTrigger component; the new click entry is appended to its
        // existing entries.
        trigger.triggers.Add(entry);
    }

    public void OnClick(BaseEventData data)
    {
        print("click button : "+target.gameObject.name);
        AudioSystem.Instance.PlaySfx("common", "eButtonHit", false);
        SystemManager.Instance.GetCurrentSys<CharacterSystem>(ModeSystemType.Character).OnObjectClick(target.gameObject);
    }
}
