/*
 * Makes the object it sits on selectable directly. Start adds a pointer-click entry to its
 * EventTrigger, and each click plays the common button sound and passes this object to the current
 * character system's OnObjectClick.
 */
using UnityEngine;
using NORTERIX;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameObjectClickTrigger : MonoBehaviour {

    EventTrigger trigger;

    void Start()
    {
        UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(OnClick);
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(callback);
        trigger = GetComponent<EventTrigger>();
        trigger.triggers.Add(entry);
    }

    public void OnClick(BaseEventData data)
    {
        print("click button : " + gameObject.name);
        AudioSystem.Instance.PlaySfx("common", "eButtonHit", false);
        SystemManager.Instance.GetCurrentSys<CharacterSystem>(ModeSystemType.Character).OnObjectClick(gameObject);
    }
}
