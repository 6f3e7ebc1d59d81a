/*
 * Base for the scene systems: the constructor takes the Animator from the root's first child and
 * the prefix from the current cloud-recognition metadata, Enter and ReEnter both show the top
 * panel and activate the root, and SystemPause and Exit do nothing.
 */
using UnityEngine;

namespace NORTERIX
{
    /// <summary>
    /// 子系统的基类
    /// </summary>
    public class SubSystem
    {
        public EVENT_TYPE sType;
        public Transform rootTrans;
        public Animator anim;

        public string prefix;

        public SubSystem(EVENT_TYPE t, Transform trans)
        {
            rootTrans = trans;
            sType = t;
            anim = rootTrans.GetChild(0).GetComponent<Animator>();
            prefix = CloudRecoEventHandler.Instance.currentMetadata.prefix;
        }

        public virtual void Enter() {
            UISystem.Instance.ShowPanel(PanelType.TopPanel, true,true);
            rootTrans.gameObject.SetActive(true);
        }

        public virtual void SystemPause() { }

        public virtual void ReEnter() {
            UISystem.Instance.ShowPanel(PanelType.TopPanel, true, true);
            rootTrans.gameObject.SetActive(true);
        }

        public virtual void Exit() { }
    }
}
