/*
 * Runs a food scene whose 3D root stays hidden while isFirstOpen is true, while the food panel
 * lists dishes. The constructor collects name-to-title pairs from the children of "food_all" into
 * foodmap, which Enter hands to the food panel. Entry either returns an already showing panel to
 * its main model or opens the panel. Clicking a dish shows its details in the city panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NORTERIX
{
    /// <summary>
    /// 美食系统
    /// </summary>
    public class FoodSystem : SubSystem
    {
        //当前信息按钮
        private ButtonInfomation currentInfo;

        //标题，信息，音频，图片
        private string title;
        private string info;
        private string audio;
        private string image;

        /// <summary>
        /// Child object name to its ButtonInfomation title, filled once in the constructor; a
        /// repeated child name keeps the last title.
        /// </summary>
        public Dictionary<string,string> foodmap = new Dictionary<string, string>();

        //是否是第一次打开，第一次打开不隐藏食物的3D模型
        public bool isFirstOpen = true;

        public FoodSystem(EVENT_TYPE t, Transform trans) : base(t, trans)
        {
            Transform tmp = rootTrans.Find("food_all");
            for (int i = 0; i < tmp.childCount; i++)
            {
                GameObject obj = tmp.GetChild(i).gameObject;
                // Only the child named "base" stays active; every other food model starts hidden.
                obj.SetActive(obj.name == "base");
                if (obj.GetComponent<ButtonInfomation>() != null)
                {
                    foodmap[obj.name] = obj.GetComponent<ButtonInfomation>().title;
                }
            }
        }

        public override void Enter()
        {
            anim.speed = 1;
            base.Enter();
            // With isFirstOpen true this passes false, hiding the root that base.Enter just
            // activated.
            Show3DGameObject(!isFirstOpen);
            UISystem.Instance.foodPanel.SetData(foodmap);
            if(UISystem.Instance.foodPanel.isShowing)
            {
                UISystem.Instance.foodPanel.ShowMainModel();
            }
            else
            {
                UISystem.Instance.ShowPanel(PanelType.Food, false, true);
            }
            currentInfo = null;
        }
        /// <summary>
        /// 是否显示3D模型
        /// </summary>
        /// <param name="show"></param>
        public void Show3DGameObject(bool show)
        {
            rootTrans.gameObject.SetActive(show);
        }
        public override void ReEnter()
        {
            anim.speed = 1;
            base.ReEnter();
            Show3DGameObject(!isFirstOpen);
            if (UISystem.Instance.foodPanel.isShowing)
            {
                UISystem.Instance.foodPanel.ShowMainModel();
            }
            else
            {
                UISystem.Instance.ShowPanel(PanelType.Food, false, true);
            }
            currentInfo = null;
        }

        /// <summary>
        /// Freezes the animation and hides the food panel; ReEnter reopens it.
        /// </summary>
        public override void SystemPause()
        {
            anim.speed = 0;
            UISystem.Instance.HidePanel(PanelType.Food);
            base.SystemPause();
        }

        public override void Exit()
        {
            anim.speed = 0;
            base.Exit();
            rootTrans.gameObject.SetActive(false);
        }

        /// <summary>
        /// 点击仙翁展示食物信息
        /// </summary>
        /// <param name="btn"></param>
        public void OnClickFoodInfo(GameObject btn)
        {
            Debug.Log("这里点击了什么");
            currentInfo = btn.GetComponent<ButtonInfomation>();
            title = currentInfo.title;
            info = currentInfo.info;
            audio = currentInfo.audioName;
            image = currentInfo.imageName;
            // Uses PanelType.City and cityPanel, so dish details appear in the same panel as city
            // details.
            UISystem.Instance.ShowPanel(PanelType.City, true,true);
            UISystem.Instance.cityPanel.SetData(title, info, audio, image);
        }
    }
}
