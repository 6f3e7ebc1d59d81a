/*
 * Handles the title bar close button by stepping back one level. It hides the topmost showing
 * panel, leaves the current navigation sub-view, or quits the current mode system when nothing is
 * left. It pops from two shared stacks: UISystem's panel stack and the navigation system's
 * sub-system stack.
 */
using UnityEngine;
using UnityEngine.UI;
namespace NORTERIX
{
    public class TopPanel : BasePanel
    {
        private Transform closeButton;

        public TopPanel(PanelType t, Transform trans) : base(t, trans)
        {
            closeButton = trans.Find("TitleBar").Find("closebutton");
            closeButton.GetComponent<Button>().onClick.AddListener(OnClickClose);
        }

        //描述 ： 点击关闭 按钮
        public void OnClickClose()
        {
            AudioSystem.Instance.PlaySfx("common", "eButtonHit",false);
            if (SystemManager.Instance.GetCurrentSys() != null)
            {
                if (SystemManager.Instance.GetCurrentSys().sysType == ModeSystemType.Navigation)
                {
                    if (SystemManager.Instance.GetCurrentSys().isSystemActive)
                    {
                        // Panels that are still on the stack but no longer showing are popped and
                        // dropped until a showing one is found. If none is found, the last popped
                        // panel is still passed to HidePanel.
                        if (UISystem.Instance.panelStack.Count >= 1)
                        {
                            BasePanel p = UISystem.Instance.panelStack.Pop();
                            while (!p.isShowing && UISystem.Instance.panelStack.Count >= 1)
                            {
                                p = UISystem.Instance.panelStack.Pop();
                            }
                            UISystem.Instance.HidePanel(p);
                            // Closing the last panel returns to the menu and restores the
                            // after-scan view instead of quitting.
                            if (UISystem.Instance.panelStack.Count <= 0)
                            {
                                UISystem.Instance.ShowPanel(PanelType.MenuPanel, false, true);
                                UISystem.Instance.AfterScanShow();
                            }
                        }
                        else if (SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).systemStack.Count >= 1)
                        {
                            // The exited sub-system is removed. The one below it is re-entered
                            // through Peek, so it stays on the stack for the next close.
                            SubSystem sys = SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).systemStack.Pop();
                            sys.Exit();

                            if (SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).systemStack.Count >= 1)
                            {
                                SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).systemStack.Peek().Enter();
                            }
                            else if (sys.sType != EVENT_TYPE.EVENT_CITY)
                            {
                                // With no sub-system left, leaving any type except EVENT_CITY
                                // re-enters the navigation system itself. Leaving EVENT_CITY does
                                // nothing more.
                                Debug.Log("fffffffffffffffffffff");
                                SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).EnterSystem();
                            }
                            else
                            {
                                Debug.Log("ggggggggggggg");
                            }
                        }
                        else
                        {
                            SystemManager.Instance.GetCurrentSys().QuitSystem();
                        }
                    }
                    else
                    {
                        // When the system is not active, an empty panel stack quits at once.
                        // Otherwise the topmost showing panel is hidden, and the system quits only
                        // if that emptied the stack.
                        if (UISystem.Instance.panelStack.Count == 0)
                        {
                            SystemManager.Instance.GetCurrentSys().QuitSystem();
                        }
                        else
                        {
                            BasePanel p = UISystem.Instance.panelStack.Pop();
                            while (!p.isShowing && UISystem.Instance.panelStack.Count >= 1)
                            {
                                p = UISystem.Instance.panelStack.Pop();
                            }
                            UISystem.Instance.HidePanel(p);
                        }
                        if (UISystem.Instance.panelStack.Count == 0)
                        {
                            SystemManager.Instance.GetCurrentSys().QuitSystem();
                        }
                    }
                }
                else
                {
                    SystemManager.Instance.GetCurrentSys().QuitSystem();

                }
            }

            // Runs after every branch: if anything is still attached under the camera point, the
            // current system is quit as well.
            if (ResourceSystem.Instance.cameraPoint.transform.childCount > 0)
            {
                SystemManager.Instance.GetCurrentSys().QuitSystem();
            }
        }
    }
}
