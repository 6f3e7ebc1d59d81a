/*
 * A panel with no behaviour beyond what BasePanel gives it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORTERIX
{
    public class UpdatePanel : BasePanel
    {
        public UpdatePanel(PanelType t, Transform trans) : base(t, trans)
        {
        }
    }
}
