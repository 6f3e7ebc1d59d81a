/*
 * Makes the UI panels from their views in Resources (prefeb/ plus the panel type) and keeps them by
 * type. A panel shown with push (any but the top bar and the menu) goes on panelStack once, so that
 * the top bar's close button hides them one at a time. ShowScan and AfterScanShow switch the
 * menu panel between the scanning view and the view after a picture is recognised.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NORTERIX
{
    public class UISystem : MonoBehaviour
    {
        private static UISystem _instance;
        public static UISystem Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<UISystem>().GetComponent<UISystem>();
                }
                return _instance;
            }
        }

        public Stack<BasePanel> panelStack = new Stack<BasePanel>();
        public Dictionary<string, Sprite> foodSpriteMap = new Dictionary<string, Sprite>();
        public MenuPanel menupanel;
        public CityPanel cityPanel;
        public FoodPanel foodPanel;
        public AudioMenuPanel audioMenuPanel;
        private Popup popup;
        private Dictionary<PanelType, BasePanel> panelDic = new Dictionary<PanelType, BasePanel>();

        public void InitUISystem()
        {
            panelDic[PanelType.TopPanel] = new TopPanel(PanelType.TopPanel, LoadView(PanelType.TopPanel));
            panelDic[PanelType.City] = cityPanel = new CityPanel(PanelType.City, LoadView(PanelType.City));
            panelDic[PanelType.Food] = foodPanel = new FoodPanel(PanelType.Food, LoadView(PanelType.Food));
            panelDic[PanelType.AudioMenuPanel] = audioMenuPanel = new AudioMenuPanel(PanelType.AudioMenuPanel, LoadView(PanelType.AudioMenuPanel));
            panelDic[PanelType.MenuPanel] = menupanel = new MenuPanel(PanelType.MenuPanel, LoadView(PanelType.MenuPanel));
            panelDic[PanelType.Popup] = popup = new Popup(PanelType.Popup, LoadView(PanelType.Popup));
        }

        private Transform LoadView(PanelType type)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("prefeb/" + type));
            go.name = type.ToString();
            go.transform.SetParent(transform, false);
            return go.transform;
        }

        /// <summary>
        /// 显示面板 push: 面板放进panelStack, 由顶栏关闭按钮逐个关闭
        /// </summary>
        public void ShowPanel(PanelType type, bool sub = false, bool push = false)
        {
            BasePanel panel = panelDic[type];
            panel.Show();
            if (push && type != PanelType.TopPanel && type != PanelType.MenuPanel && !panelStack.Contains(panel))
            {
                panelStack.Push(panel);
            }
        }

        public void HidePanel(PanelType type)
        {
            panelDic[type].Hide();
        }

        public void HidePanel(BasePanel panel)
        {
            panel.Hide();
        }

        //识别后的界面
        public void AfterScanShow()
        {
            menupanel.AfterLoadedShow(true);
        }

        //扫描界面: load 本地数据加载中, download2d 下载进度
        public void ShowScan(bool load, bool download2d)
        {
            menupanel.SetFrameShow(true);
            menupanel.SetLoadShow(load);
            menupanel.Set2dDownloadShow(download2d);
            menupanel.SetNoticeShow(!load && !download2d);
        }

        public void ShowPopup(string msg, bool isFloat, bool isOne = false, UnityAction cancel = null, UnityAction confirm = null)
        {
            popup.Show(msg, isFloat, isOne, cancel, confirm);
        }
    }
}
