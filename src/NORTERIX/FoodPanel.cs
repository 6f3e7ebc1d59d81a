/*
 * The food part's sliding menu: one UI_Control_ScrollFlow_Item a food, named after the food's object
 * and labelled with its title. Showing it shows the food part's 3D model and the food in the middle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORTERIX
{
    public class FoodPanel : BasePanel
    {
        private UI_Control_ScrollFlow scrollFlow;

        public FoodPanel(PanelType t, Transform trans) : base(t, trans)
        {
            scrollFlow = trans.Find("ScrollFlow").GetComponent<UI_Control_ScrollFlow>();
        }

        public void SetData(Dictionary<string, string> foodmap)
        {
            foreach (UI_Control_ScrollFlow_Item item in scrollFlow.items)
            {
                Object.Destroy(item.gameObject);
            }
            scrollFlow.items.Clear();
            foreach (var food in foodmap)
            {
                GameObject go = Object.Instantiate(Resources.Load<GameObject>("prefeb/FoodItem"));
                go.name = food.Key;
                go.transform.SetParent(scrollFlow.transform, false);
                UI_Control_ScrollFlow_Item item = go.GetComponent<UI_Control_ScrollFlow_Item>();
                item.Init(food.Value);
                item.Drag(scrollFlow.items.Count);
                scrollFlow.items.Add(item);
            }
        }

        public override void Show()
        {
            base.Show();
            ShowMainModel();
        }

        //显示食物模型和中间的食物
        public void ShowMainModel()
        {
            FoodSystem sys = (FoodSystem)SystemManager.Instance.GetCurrentSys<NavigationSystem>(ModeSystemType.Navigation).currentSubSystem;
            sys.isFirstOpen = false;
            sys.Show3DGameObject(true);
            scrollFlow.Check();
        }
    }
}
