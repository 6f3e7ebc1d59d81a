/*
 * Handlers for animation events on the animated object this is attached to. They hide the object,
 * move the navigation system between its levels, clear isFirst flags and play or pause sounds. The
 * sound name comes from the event, and the sound group is either the current recognised target's
 * metadata prefix or the fixed "common" group.
 */
using UnityEngine;
using NORTERIX;
using LitJson;

public class AnimatorTrigger : MonoBehaviour
{
    //订制动画的animator
    public void EventTriggerOne()
    {
        this.gameObject.SetActive(false);
        SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).EnterSubSystem();
    }

    public void EventTriggerThree()
    {
        SystemManager.Instance.GetCurrentSys().isFirst = false;
    }

    
    public void stopAnimation() {
        Animator animator = this.GetComponentInChildren<Animator>();
        // Sets the "stop" trigger on the first Animator found on this object or its children; that
        // controller must define a trigger of that name.
        animator.SetTrigger("stop");
    }

    public void PlaySoundEffect(string name)
    {
        print("bobobodddddddddddd"+name);
        string prefix = CloudRecoEventHandler.Instance.currentMetadata.prefix;
        print(prefix + "hhhhhhhhhhh");
        NORTERIX.AudioSystem.Instance.PlaySfx(prefix, name, true);
    }

    public void SetSystemFirst(string prefix)
    {
        // Does nothing if no system is registered for the prefix.
        if (SystemManager.Instance.GetSysByPrefix(prefix) != null) {
            print("走到这了吗");
            SystemManager.Instance.GetSysByPrefix(prefix).isFirst = false;
        }
    }

    //页面二switch关闭的animator
    public void EventTriggerTwo()
    {
        print("dddddddddddssaa");
        this.gameObject.SetActive(false);
        // The parent is hidden too, so everything under it disappears with this object.
        this.transform.parent.gameObject.SetActive(false);
        SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).EnterSystem();
    }

    public void PlayCommonSfx(string name)
    {
        NORTERIX.AudioSystem.Instance.PlaySfx("common", name,false);
    }

    public void PlayUncommonSfx(string name)
    {
        // The name is stored as the current audio only while the Character system is active.
        if (SystemManager.Instance.GetCurrentSys().sysType == ModeSystemType.Character) {
            SystemManager.Instance.GetCurrentSys<CharacterSystem>(ModeSystemType.Character).currentAudioName = name;
        }
        NORTERIX.AudioSystem.Instance.PlaySfx(CloudRecoEventHandler.Instance.currentMetadata.prefix, name, false);
    }

    public void PauseUncommonSfx(string name)
    {
        NORTERIX.AudioSystem.Instance.PauseSfx(CloudRecoEventHandler.Instance.currentMetadata.prefix, name);
    }

    public void HideFloat() {
        this.gameObject.SetActive(false);
    }
}
