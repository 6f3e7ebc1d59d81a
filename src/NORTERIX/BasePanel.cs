/*
 * Base of the UI panels: the panel's root in the view and whether it is showing.
 */
using UnityEngine;

namespace NORTERIX
{
    public class BasePanel
    {
        public Transform panelRoot;
        public bool isShowing = false;

        public BasePanel(PanelType t, Transform trans)
        {
            panelRoot = trans;
        }

        public virtual void Show()
        {
            panelRoot.gameObject.SetActive(true);
            isShowing = true;
        }

        public virtual void Hide()
        {
            panelRoot.gameObject.SetActive(false);
            isShowing = false;
        }
    }
}
