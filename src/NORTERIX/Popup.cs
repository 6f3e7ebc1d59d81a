/*
 * Shows either a floating message or a modal window with one or two buttons, and pauses cloud
 * scanning while the window is up. Show picks the variant; for the window it rewires the buttons
 * for this call and turns scanning off. HideWindowPop closes the window, clears isShowing and turns
 * scanning back on. Every button press ends in HideWindowPop after any callback the caller gave.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
namespace NORTERIX
{
    public class Popup : BasePanel
    {
        private Transform windowPop;
        private Transform floatPop;
        private Transform oneButtonPanel;
        private Transform twoButtonPanel;
        private Animator floatAnimator;
        private Button confirmBtnOne;
        private Button confirmBtnTwo;
        private Button cancelBtn;
        private Text message;
        private Text floatMsg;

        /// <summary>
        /// Child paths are fixed. If a named child is missing, Find returns null and the following
        /// GetComponent call throws, so the prefab layout must match these paths.
        /// </summary>
        public Popup(PanelType t, Transform trans) : base(t, trans)
        {
            floatPop = trans.Find("FloatPop");
            windowPop = trans.Find("WindowPop");
            floatAnimator = floatPop.GetComponent<Animator>();
            oneButtonPanel = windowPop.Find("background/OneButton");
            twoButtonPanel = windowPop.Find("background/TwoButton");
            confirmBtnOne = oneButtonPanel.Find("Confirm").GetComponent<Button>();
            confirmBtnTwo = twoButtonPanel.Find("Confirm").GetComponent<Button>();
            cancelBtn = twoButtonPanel.Find("Cancel").GetComponent<Button>();
            message = windowPop.Find("background/Message").GetComponent<Text>();
            floatMsg = floatPop.Find("Text").GetComponent<Text>();
        }

        public void Show(string msg,bool isFloat,bool isOne, UnityAction cancelcallback, UnityAction confirmcallback)
        {
            panelRoot.gameObject.SetActive(true);
            floatPop.gameObject.SetActive(isFloat);
            windowPop.gameObject.SetActive(!isFloat);

            if (isFloat)
            {
                floatMsg.text = msg;
                // Float mode wires no buttons and leaves the text to the animator's hide trigger,
                // so HideWindowPop is not reached from this path.
                floatAnimator.SetTrigger("hide");
            }
            else
            {
                // Pauses scanning while the window is up. HideWindowPop is the matching call that
                // resumes it with both flags true.
                CloudRecoTrackableEventHandler.Instance.OpenScan(false, false);
                isShowing = true;
                oneButtonPanel.gameObject.SetActive(isOne);
                twoButtonPanel.gameObject.SetActive(!isOne);
                // The same buttons are reused by every Show call, so old listeners are cleared
                // first. Otherwise a press would also run callbacks from earlier popups.
                confirmBtnOne.onClick.RemoveAllListeners();
                confirmBtnTwo.onClick.RemoveAllListeners();
                cancelBtn.onClick.RemoveAllListeners();
                message.text = msg;

                if (isOne)
                {
                    if (confirmcallback != null)
                    {

                        // The caller's callback is added before the hide listener, so it runs
                        // first, while the window is still open and isShowing is still true.
                        confirmBtnOne.onClick.AddListener(confirmcallback);
                        confirmBtnOne.onClick.AddListener(() =>
                        {

                            HideWindowPop();
                        });
                    }
                    else
                        confirmBtnOne.onClick.AddListener(() =>
                        {

                            HideWindowPop();
                        });

                }
                else
                {
                    // In two-button mode, cancel and confirm are wired independently. Each one
                    // closes the window whether or not a callback was given for it.
                    if (cancelcallback != null)
                    {

                        cancelBtn.onClick.AddListener(cancelcallback);
                        cancelBtn.onClick.AddListener(() =>
                        {

                            HideWindowPop();
                        });
                    }
                    else
                        cancelBtn.onClick.AddListener(() =>
                        {

                            HideWindowPop();
                        });
                    if (confirmcallback != null)
                    {

                        confirmBtnTwo.onClick.AddListener(confirmcallback);
                        confirmBtnTwo.onClick.AddListener(() =>
                        {

                            HideWindowPop();
                        });
                    }
                    else
                        confirmBtnTwo.onClick.AddListener(() =>
                        {

                            HideWindowPop();
                        });

                }
            }

        }
        /// <summary>
        /// Hides only the window part. panelRoot stays active, and scanning resumes with both
        /// OpenScan flags set.
        /// </summary>
        public void HideWindowPop()
        {
            isShowing = false;
            windowPop.gameObject.SetActive(false);
            CloudRecoTrackableEventHandler.Instance.OpenScan(true, true);
        }
    }
}
