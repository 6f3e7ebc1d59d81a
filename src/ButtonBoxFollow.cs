/*
 * Drives a clickable box that shadows a 3D button in the AR scene. Each frame it is reparented
 * under the tracked-target handler and copies the button's world position, scale and rotation. On
 * Start it adds a pointer-down entry to its EventTrigger and, for ordinary buttons, registers a
 * message listener chosen by the button's ButtonObjMap type on the current target's prefix. A
 * click plays a common sound, handles the download and cancel tags, and posts a message whose key
 * matches the registered listener. SetTarget must be called before Start, since Start reads the
 * target's tag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using NORTERIX;

public class ButtonBoxFollow : MonoBehaviour {
    /// <summary>
    /// The button transform this box follows; ButtonTarget sets it.
    /// </summary>
    Transform target;
    Transform targetParent;
    ButtonObjMap btnObjMap;
    EventTrigger trigger;

    /// <summary>
    /// Metadata prefix of the recognised target, used as the message channel for both listening and
    /// posting.
    /// </summary>
    string prefix;
    NavigationSystem sys;
    /// <summary>
    /// Stays None for download and cancel buttons, whose clicks OnClick handles alone, and for types
    /// not matched below, so their clicks reach the default post.
    /// </summary>
    EVENT_TYPE curType = EVENT_TYPE.None;

    public void SetTarget(Transform trans) {
        target = trans;
    }

    public void SetVisable(bool show) {
        this.gameObject.SetActive(show);
    }

    void Update () {
        if (target != null)
        {
            // The parent is set again every frame, and world position and rotation are copied
            // after reparenting so they are not shifted by the new parent.
            transform.SetParent(targetParent);   
            transform.position = target.position;
            transform.localScale = target.lossyScale;
            transform.eulerAngles = target.eulerAngles;
        }
    }

    private void Start() {
        // The download button's box is handed to ResourceSystem as its loading box.
        if (target.tag == "download") {
            ResourceSystem.Instance.loadingBox = transform.gameObject;
        }
        targetParent = CloudRecoTrackableEventHandler.Instance.transform;
        //添加按钮点击事件
        UnityEngine.Events.UnityAction<BaseEventData> call = new UnityEngine.Events.UnityAction<BaseEventData>(OnClick);
        EventTrigger.Entry entry = new EventTrigger.Entry();
        // PointerDown makes the action fire on press rather than on release.
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener(call);

        // Needs an EventTrigger component on this box; the new entry is added next to any that
        // already exist.
        trigger = GetComponent<EventTrigger>();
        trigger.triggers.Add(entry);

        // Download and cancel buttons need no listener because OnClick handles them directly.
        if (target.tag != "download" && target.tag != "cancel")
        {
            prefix = CloudRecoEventHandler.Instance.currentMetadata.prefix;
            sys = SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation);
            btnObjMap = target.GetComponent<ButtonObjMap>();

            RegistEvent();
        }
    }

    public void RegistEvent() {
        // Without a ButtonObjMap on the target, no listener is added and curType stays None.
        if (btnObjMap == null)
            return;

        // Each case sets curType and adds a listener whose argument must match what OnClick posts
        // for that type: the target GameObject, the bgm string, nothing, or the ButtonObjMap.
        switch (btnObjMap.button_type)
        {
            case BUTTON_TYPE.CITY:
                curType = EVENT_TYPE.EVENT_CITY;
                MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                    (x) =>
                    {
                        sys.OnClickCity((GameObject)x);
                    }));
                break;
            case BUTTON_TYPE.AUTO_ANIMATION:
                curType = EVENT_TYPE.EVENT_ANIMATION;
                MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                    (x) =>
                    {
                        sys.OnClickAnimation((GameObject)x);
                    }));
                break;
            case BUTTON_TYPE.FOOD:
                curType = EVENT_TYPE.EVENT_FOOD;
                MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                    (x) =>
                    {
                        sys.OnClickFood((GameObject)x);
                    }));
                break;
            case BUTTON_TYPE.CITY_INFO:
                curType = EVENT_TYPE.EVENT_CITYINFO;
                // The sub-system is looked up from the button's aimObject when the listener is
                // registered, so the listener keeps that instance.
                CitySystem cs = sys.GetSubCitySystem(target.GetComponent<ButtonObjMap>().aimObject);
                MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                    (x) =>
                    {
                        cs.OnClickCityInfo((GameObject)x);
                    }));
                break;
            case BUTTON_TYPE.FOOD_INFO:
                curType = EVENT_TYPE.EVENT_FOODINFO;
                FoodSystem fs = sys.GetSubFoodSystem(target.GetComponent<ButtonObjMap>().aimObject);
                MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                    (x) =>
                    {
                        fs.OnClickFoodInfo((GameObject)x);
                    }));
                break;
            case BUTTON_TYPE.PERSON:
                curType = EVENT_TYPE.EVENT_PERSON;
                // Person buttons use a listener with no argument, matching the post without an
                // argument in OnClick.
                AnimationModleSystem ass = sys.GetAnimationSystem(target.GetComponent<ButtonObjMap>().aimObject);
                MsgSystem.Instance.AddListener(prefix, curType, new MsgArg0(
                     () =>
                     {
                         ass.ClickPersion();
                     }));
                break;
            case BUTTON_TYPE.REPLAY:
                curType = EVENT_TYPE.EVENT_REPLAY;
                AnimationModleSystem ss = sys.GetAnimationSystem(target.GetComponent<ButtonObjMap>().aimObject);
                MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                     (x) =>
                     {
                         // The posted argument is the bgm string from ButtonObjMap.
                         ss.Replay(x.ToString());
                     }));
                break;
            case BUTTON_TYPE.SECOND_MUSICPAGE:
                curType = EVENT_TYPE.SECOND_MUSICPAGE;
                //一级系统接收消息，然后二级系统处理，，将二级系统从一级系统拿出来,包装的时候
                Debug.Log("dianjizhelema");
                Debug.Log(btnObjMap.secondPageMusic + "被点击到");
                CitySystem cs1= sys.GetSubCitySystem(target.GetComponent<ButtonObjMap>().aimObject);
                // Registered under the secondPageMusic string rather than an EVENT_TYPE, so
                // OnClick posts with that same string.
                MsgSystem.Instance.AddListener(prefix, btnObjMap.secondPageMusic, new MsgArg2(
                     (x) =>
                     {
                         ButtonObjMap buttonmap = (ButtonObjMap)x;
                         // The Animator is found by following aimObject twice and taking the first
                         // child. The posted map's aimObject must carry its own ButtonObjMap whose
                         // aimObject has a child with an Animator.
                         cs1.PlaySecond3DMusic(btnObjMap.secondPageMusic, buttonmap.aimObject.transform.GetComponent<ButtonObjMap>().aimObject.transform.GetChild(0).GetComponent<Animator>());
                     }));
                break;
            case BUTTON_TYPE.SECOND_MEAN_TYPE:
                // Maps the button's slot to the matching event type; None leaves curType
                // unchanged.
                switch (btnObjMap.secondmean_event_type)
                {
                    case SecondMean_EVENT_TYPE.None:
                        break;
                    case SecondMean_EVENT_TYPE.ZERO_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_ZERO;
                        break;
                    case SecondMean_EVENT_TYPE.ONE_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_ONE;
                        break;
                    case SecondMean_EVENT_TYPE.TWO_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_TWO;
                        break;
                    case SecondMean_EVENT_TYPE.THREE_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_THREE;
                        break;
                    case SecondMean_EVENT_TYPE.FOUR_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_FOUR;
                        break;
                    case SecondMean_EVENT_TYPE.FIVE_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_FIVE;
                        break;
                    case SecondMean_EVENT_TYPE.SIX_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_SIX;
                        break;
                    case SecondMean_EVENT_TYPE.SEVEN_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_SEVEN;
                        break;
                    case SecondMean_EVENT_TYPE.EIGHT_Button:
                        curType = EVENT_TYPE.SecondMean_TYPE_EIGHT;
                        break;
                }
                //需要获取到命令是给角色用的还是给城市用的
                if (target.GetComponent<ButtonObjMap>().aimObject.GetComponent<ButtonObjMap>().button_type == BUTTON_TYPE.CITY)
                {
                    CitySystem cs2 = sys.GetSubCitySystem(target.GetComponent<ButtonObjMap>().aimObject);
                    MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                      (x) =>
                      {
                          ButtonObjMap buttonmap = (ButtonObjMap)x;
                          //bgm是一级页面的传递过来的自己二级页面绑定的mmmm对象
                          cs2.SecondMean(btnObjMap.secondmean_event_type,buttonmap.bgm, buttonmap.aimObject.transform.GetComponent<ButtonObjMap>().aimObject.transform.GetChild(0).GetComponent<Animator>());
                      }));

                }
                else
                {
                    AnimationModleSystem cs2 = sys.GetAnimationSystem(target.GetComponent<ButtonObjMap>().aimObject);
                   
                    MsgSystem.Instance.AddListener(prefix, curType, new MsgArg1(
                 (x) =>
                 {
                     ButtonObjMap buttonmap = (ButtonObjMap)x;
                     cs2.SecondMean(btnObjMap.secondmean_event_type,buttonmap.bgm, buttonmap.aimObject.transform.GetComponent<ButtonObjMap>().aimObject.transform.GetChild(0).GetComponent<Animator>());
                 }));
                }
                Debug.Log(target + "pppppppppppppppppppppp");
                break;

        }
    }

    /// <summary>
    /// Runs on pointer down. Every click plays the common button sound. A download or cancel
    /// button is handled by its tag branch alone; other buttons post by curType.
    /// </summary>
    public void OnClick(BaseEventData data) {
        print("click button : " + target.gameObject.name);
        AudioSystem.Instance.PlaySfx("common", "eButtonHit", false);

        if (target.tag == "download") {
            // Switches to the loading state, starts the remote fetch and then hides this box.
            ResourceSystem.Instance.SwitchToLoad();
            ResourceSystem.Instance.LoadRemoteObject();
            SetVisable(false);
            return;
        } else if (target.tag == "cancel") {
            // Cancel drops the focus, hides the loading view, restarts scanning and shows the scan
            // UI.
            CloudRecoTrackableEventHandler.Instance.focusOn = false;
            ResourceSystem.Instance.HideLoading(false);
            
            CloudRecoTrackableEventHandler.Instance.ReStartScan();
            UISystem.Instance.ShowScan(false, false);
            return;
        }
        switch (curType)
        {
            case EVENT_TYPE.EVENT_CITY:
            case EVENT_TYPE.EVENT_ANIMATION:
            case EVENT_TYPE.EVENT_FOOD:
                // Sends the target object itself, which the navigation-level listeners cast back
                // to GameObject.
                MsgSystem.Instance.PostMessage(prefix, curType, target.gameObject);
                break;
            case EVENT_TYPE.EVENT_CITYINFO:
            case EVENT_TYPE.EVENT_FOODINFO:
                MsgSystem.Instance.PostMessage(prefix, curType, target.gameObject);
                break;
            case EVENT_TYPE.EVENT_REPLAY:
                MsgSystem.Instance.PostMessage(prefix, curType, target.GetComponent<ButtonObjMap>().bgm);
                break;
            case EVENT_TYPE.EVENT_PERSON:
                MsgSystem.Instance.PostMessage(prefix, curType);
                break;
            case EVENT_TYPE.SECOND_MUSICPAGE:
                MsgSystem.Instance.PostMessage(prefix, btnObjMap.secondPageMusic, target.GetComponent<ButtonObjMap>());
                break;
            default:
                // SecondMean types and any other type post the target's ButtonObjMap, which those
                // listeners cast back to ButtonObjMap.
                MsgSystem.Instance.PostMessage(prefix, curType, target.GetComponent<ButtonObjMap>());
                break;
        }
    }
}
