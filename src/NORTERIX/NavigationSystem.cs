/*
 * Runs a navigation screen under a root transform by finding the child tagged mainobj and driving
 * its Animator through the base-system lifecycle calls. Each OnClick handler creates one
 * sub-system per button on the first click, using the button's ButtonObjMap target, and caches it
 * in btnSystemMap. The handler then records currentBtn and calls ExitSystem, which fires the quit
 * animation. EnterSubSystem later reads currentBtn to push and enter the cached sub-system.
 * ReEnter and Pause branch on whether a sub-system is current, and QuitSystem clears the caches
 * and UI stacks and releases everything held under the prefix.
 */
using NORTERIX;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NORTERIX
{
public class NavigationSystem : BaseSystem
{
    /// <summary>
    /// Every EnterSubSystem call pushes onto this stack, so entering the same button twice pushes
    /// the same object twice; QuitSystem empties it.
    /// </summary>
    public Stack<SubSystem> systemStack = new Stack<SubSystem>();
    /// <summary>
    /// Holds one sub-system per button object, created on the first click and reused afterwards
    /// with whatever state it kept.
    /// </summary>
    public Dictionary<GameObject, SubSystem> btnSystemMap = new Dictionary<GameObject, SubSystem>();
    private Transform mainObject;
    public GameObject currentBtn;
    private Animator animator;
    public SubSystem currentSubSystem;
    
    public NavigationSystem(Transform go, ModeSystemType t) : base(go, t)
    {
        // Takes the first child tagged mainobj; if there is none, mainObject and animator stay
        // null.
        for (int i = 0; i < rootTransform.childCount; i++)
        {
            if (rootTransform.GetChild(i).tag == "mainobj")
            {
                mainObject = rootTransform.GetChild(i);
                break;
            }

        }
        if (mainObject != null)
        {
            animator = mainObject.GetComponent<Animator>();
        }
        // The prefix comes from the currently recognised cloud target and is later the key
        // QuitSystem uses to release resources, the system entry and audio.
        prefix = CloudRecoEventHandler.Instance.currentMetadata.prefix;
        AudioSystem.Instance.InitAudio();
        Debug.Log("初始化完毕 李");

        
    }

    public override void EnterSystem()
    {
        for (int i = 0; i < rootTransform.childCount; i++)
        {
            if (mainObject != rootTransform.GetChild(i))
            {
                rootTransform.GetChild(i).gameObject.SetActive(false);
            }
            mainObject.gameObject.SetActive(true);//如果主系统原来是失活状态，会影响后面的测试。
        }

        base.EnterSystem();
        // Speed is reset to 1 because Pause, ReEnter and QuitSystem can leave it at 0.
        animator.speed = 1;
        mainObject.gameObject.SetActive(true);
        AudioSystem.Instance.Mute();
        animator.SetTrigger("startAnimator");

        // Clearing both makes a later ReEnter take the restart branch instead of resuming a
        // sub-system.
        currentBtn = null;
        currentSubSystem = null;
    }

    public override void ReEnter()
    {
        base.ReEnter();
        if(currentSubSystem!=null)
        {
            // While a sub-system is open, the main animation stays frozen and only the sub-system
            // resumes.
            animator.speed = 0;
            currentSubSystem.ReEnter();
        }
        else
        {
            currentSubSystem = null;
            animator.speed = 1;
            animator.SetTrigger("restart");
        }
        

    }

     

    public override void ExitSystem()
    {
        base.ExitSystem();
        if (animator == null)
        {
            animator = mainObject.GetComponent<Animator>();
        }

        animator.SetTrigger("quitAnimator");
        

    }

    public override void Pause()
    {
        base.Pause();
        animator.speed = 0;

        if (currentSubSystem != null)
        {
            currentSubSystem.SystemPause();
            // If any panel is still stacked, the top panel stays visible; it is hidden when the
            // stack is empty or no sub-system is current.
            if (UISystem.Instance.panelStack.Count >= 1)
            {
                
                return;
            }
            else
            {
                UISystem.Instance.HidePanel(PanelType.TopPanel);
            }

        }
        else
        {
            UISystem.Instance.HidePanel(PanelType.TopPanel);
        }
        
    }

    public override void QuitSystem()
    {
        base.QuitSystem();
        
        animator.speed = 0;

        systemStack.Clear();
        btnSystemMap.Clear();
        
        //清除对应Panel
        UISystem.Instance.foodSpriteMap.Clear();
        UISystem.Instance.panelStack.Clear();

        ResourceSystem.Instance.ReleaseResource(prefix);
        SystemManager.Instance.RemoveSystem(prefix);
        AudioSystem.Instance.RemoveAudio(prefix);


    }
    public override void EnterSubSystem()
    {
        // currentBtn must first be set by one of the OnClick handlers, which also store its
        // sub-system; an unknown or null button makes the indexer throw before the null check is
        // reached.
        SubSystem subSys = btnSystemMap[currentBtn];//一个单独的系统存储了此btn如何进入updataFsm
        if (subSys != null)
        {
            currentSubSystem = subSys;
            systemStack.Push(subSys);
            subSys.Enter();
        }
    }

    public void OnClickCity(GameObject button)
    {
        Debug.Log("这里点击了什么   景点介绍");
        currentBtn = button;
        if (!btnSystemMap.ContainsKey(button))
        {

            // The button needs a ButtonObjMap whose aimObject becomes the root handed to the new
            // sub-system.
            Transform aimObject = button.transform.GetComponent<ButtonObjMap>().aimObject.transform;

            CitySystem cSys = new CitySystem(EVENT_TYPE.EVENT_CITY, aimObject);
            btnSystemMap.Add(button, cSys);

        }
        // Creating the sub-system does not enter it; ExitSystem only fires the quit animation, and
        // entry happens through EnterSubSystem using currentBtn.
        ExitSystem();
        Debug.Log("click 景点介绍");
    }

    public void OnClickAnimation(GameObject button)
    {
        Debug.Log("这里点击了什么  播放动画系统");

        currentBtn = button;
        if (!btnSystemMap.ContainsKey(button))
        {
            Transform aimObject = button.transform.GetComponent<ButtonObjMap>().aimObject.transform;

            AnimationModleSystem sys = new AnimationModleSystem(EVENT_TYPE.EVENT_ANIMATION, aimObject, button.transform.GetComponent<ButtonObjMap>().bgm);
            btnSystemMap.Add(button, sys);

        }
        ExitSystem();
        Debug.Log("click Geography");
    }

    public void OnClickFood(GameObject button)
    {
        Debug.Log("这里点击了什么");
        currentBtn = button;

        if (!btnSystemMap.ContainsKey(button))
        {
            Transform aimObject = button.transform.GetComponent<ButtonObjMap>().aimObject.transform;

            FoodSystem sys = new FoodSystem(EVENT_TYPE.EVENT_FOOD,aimObject);
            btnSystemMap.Add(button, sys);

        }
        ExitSystem();
        Debug.Log("click Food");
    }


    public CitySystem GetSubCitySystem(GameObject btn)
    {
        // The cast throws InvalidCastException if this button was mapped by a different OnClick
        // handler.
        return (CitySystem)btnSystemMap[btn];
    }

    public FoodSystem GetSubFoodSystem(GameObject btn)
    {
        return (FoodSystem)btnSystemMap[btn];
    }

    public AnimationModleSystem GetAnimationSystem(GameObject btn)
    {
        return (AnimationModleSystem)btnSystemMap[btn];
    }

    

    public void Update()
    {
       
    }

   
    

}
}
