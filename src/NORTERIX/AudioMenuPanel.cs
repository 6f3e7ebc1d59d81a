/*
 * The character's menu of audio buttons: one entry a button name of the package's buttonconfig;
 * tapping entry number i plays that button's sound through CharacterSystem.PlayAudio.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace NORTERIX
{
    public class AudioMenuPanel : BasePanel
    {
        private Transform list;

        public AudioMenuPanel(PanelType t, Transform trans) : base(t, trans)
        {
            list = trans.Find("List");
        }

        public void SetData(List<string> keys)
        {
            for (int i = 0; i < list.childCount; i++)
            {
                Object.Destroy(list.GetChild(i).gameObject);
            }
            for (int i = 0; i < keys.Count; i++)
            {
                string key = keys[i];
                int num = i;
                GameObject go = ResourceSystem.Instance.GenerateOptionItem("OptionItem");
                go.name = key;
                go.transform.SetParent(list, false);
                go.transform.Find("Text").GetComponent<Text>().text = key;
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    SystemManager.Instance.GetCurrentSys<CharacterSystem>(ModeSystemType.Character).PlayAudio(key, num);
                });
            }
        }
    }
}
