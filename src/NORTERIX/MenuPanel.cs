/*
 * Drives the overlay UI of the AR screen: a slide-out menu, a manager for locally stored
 * resources, help/about/notice panels, recording and screenshot controls, and a torch toggle. The
 * constructor finds every child by a fixed hierarchy path and wires its listeners, so the panel's
 * transform must contain all of those paths and a scene object named AttachToARCamera must exist.
 * Other systems call the public Set and AfterLoadedShow methods to switch between the
 * loading/downloading state and the loaded state. The resource list is built from ResourceSystem's
 * local file names and PlayerPrefs entries, reuses pooled list items, and tracks selection through
 * toggle callbacks that drive the select-all checkmark and the delete button. Deletion runs behind
 * a confirmation popup and then rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using tw.com.taldaren;

namespace NORTERIX
{
    /// <summary>
    /// Panel whose child lookups and listener wiring all happen once, in the constructor.
    /// </summary>
    public class MenuPanel : BasePanel
    {

        private Transform menuObj;
        private Animator menuAni;
        private Transform background;
        private Transform noticeTrans, recoTrans, download2dTrans, loadTrans;
        private Text downloadText;
        private Button menuButton, menuCloseBtn;

        private Transform buttonRoot;
        private Button fileBtn, moreBtn, helpBtn, noticeBtn, aboutBtn;

        //检查本地资源
        private Transform checkResurcePanle;
        private Transform resourceScrollRoot;
        private Button resourcePanelCloseBtn, selectBtn;
        /// <summary>
        /// Checkmark object of the select-all button; whether it is active is the only record of
        /// the select-all state.
        /// </summary>
        private GameObject selectAllGo;
        private Button deleteBtn;
        private Transform tip;
        private Text selectNum;
        //帮助信息
        private Transform helpPanel;
        private Button helpClose;
        //关于信息
        private Transform aboutPanel;
        private Button aboutClose;
        //版本公告
        private Transform noticePanel;
        private Button noticeClose;

        private Toggle recoBtn;
        private Button screenCaptureBtn;

        private Text recoTime;

        private Toggle lightBtn;

        private DemoScript screenManagerScript;

        private GameObject attachToARCamera = null;
        VuforiaCamera vuforiaCamera = null;

        /// <summary>
        /// Maps a displayed project name to its local file name, so a checked list item can be
        /// turned back into a file to delete; it is filled each time the resource panel opens.
        /// </summary>
        Dictionary<string, string> projectFileDic = new Dictionary<string, string>();
        List<string> fileNames = new List<string>();
        /// <summary>
        /// Scratch list reused by the delete confirmation so a file is passed to DeleteResource
        /// only once.
        /// </summary>
        List<string> selectFiles = new List<string>();

        /// <summary>
        /// Set when opening the resource panel hid a visible audio menu, so closing that panel
        /// brings the audio menu back only in that case.
        /// </summary>
        bool hideAudioMenu = false;
        public MenuPanel(PanelType t, Transform trans) : base(t, trans)
        {
            // The screenshot handler lives on the same GameObject as the UISystem singleton, so it
            // must be created before this panel.
            screenManagerScript = UISystem.Instance.GetComponent<DemoScript>();

            menuObj = trans.Find("MenuObj").transform;
            background = trans.Find("Back/Background").transform;
            noticeTrans = trans.Find("Notice").transform;
            recoTrans = trans.Find("RecoPanel").transform;
            download2dTrans = trans.Find("Download").transform;
            loadTrans = trans.Find("Load").transform;
            downloadText = download2dTrans.Find("Size").GetComponent<Text>();
            menuAni = menuObj.GetComponent<Animator>();
            menuButton = menuObj.Find("MenuOption").Find("MenuButton").GetComponent<Button>();
            menuButton.onClick.AddListener(OnClickMenuButton);
            menuCloseBtn = menuObj.Find("MenuOption").Find("CloseButton").GetComponent<Button>();
            menuCloseBtn.onClick.AddListener(OnClickMenuBack);

            buttonRoot = menuObj.Find("Scroll View").Find("Viewport").Find("Content");
            fileBtn = buttonRoot.Find("file").GetComponent<Button>();
            moreBtn = buttonRoot.Find("more").GetComponent<Button>();
            helpBtn = buttonRoot.Find("help").GetComponent<Button>();
            noticeBtn = buttonRoot.Find("notice").GetComponent<Button>();
            aboutBtn = buttonRoot.Find("about").GetComponent<Button>();

            fileBtn.onClick.AddListener(OnClickCheckResource);
            moreBtn.onClick.AddListener(OnClickMore);
            helpBtn.onClick.AddListener(OnClickHelp);
            noticeBtn.onClick.AddListener(OnClickNotice);
            aboutBtn.onClick.AddListener(OnClickAbout);

            checkResurcePanle = trans.Find("CheckResourcePanel");
            resourceScrollRoot = checkResurcePanle.Find("Viewport").Find("Content");
            resourcePanelCloseBtn = checkResurcePanle.Find("CloseButton").GetComponent<Button>();
            // Closing the resource panel restores the top panel only while a cloud target is
            // focused and nothing is loading under it, or while content is attached to the camera
            // point.
            resourcePanelCloseBtn.onClick.AddListener(() =>
            {
                checkResurcePanle.gameObject.SetActive(false);
               
                bool b= ResourceSystem.Instance.GetLoadingObject().activeInHierarchy;
                if((CloudRecoTrackableEventHandler.Instance.focusOn && !ResourceSystem.Instance.LoadingUnderCloudRecoTarget())||ResourceSystem.Instance.cameraPoint.transform.childCount>0)
                {
                    UISystem.Instance.ShowPanel(PanelType.TopPanel);
                    if(hideAudioMenu)
                    {
                        UISystem.Instance.ShowPanel(PanelType.AudioMenuPanel);
                    }
                }

            });
            selectBtn = checkResurcePanle.Find("Bottom").Find("SelectAll").GetComponent<Button>();//选择全部
            selectAllGo = selectBtn.transform.Find("Background/Checkmark").gameObject;
            deleteBtn = checkResurcePanle.Find("Bottom").Find("Delete").GetComponent<Button>();
            tip = checkResurcePanle.Find("Tip");
            selectNum = selectBtn.transform.Find("Label").GetComponent<Text>();

            selectBtn.onClick.AddListener(OnClickSelectA);
            deleteBtn.onClick.AddListener(OnClickDelect);

            helpPanel = trans.Find("HelpPanel");
            helpClose = helpPanel.Find("Close").GetComponent<Button>();
            helpClose.onClick.AddListener(OnClickHelp);
            aboutPanel = trans.Find("AboutPanel");
            aboutClose = aboutPanel.Find("Close").GetComponent<Button>();
            aboutClose.onClick.AddListener(OnClickAbout);
            noticePanel = trans.Find("NoticePanel");
            noticeClose = noticePanel.Find("Close").GetComponent<Button>();
            noticeClose.onClick.AddListener(OnClickNotice);

            recoBtn = recoTrans.Find("Video").GetComponent<Toggle>();
            screenCaptureBtn = recoTrans.Find("Camera").GetComponent<Button>();
            recoTime = recoTrans.Find("Text").GetComponent<Text>();
            recoBtn.onValueChanged.AddListener(OnClickReco);
            screenCaptureBtn.onClick.AddListener(OnClickCaptureScreen);


            // The torch toggle is wired but starts hidden.
            lightBtn = noticeTrans.Find("Light").GetComponent<Toggle>();
            lightBtn.onValueChanged.AddListener(OnClickLight);
            lightBtn.gameObject.SetActive(false);

            checkResurcePanle.gameObject.SetActive(false);

            attachToARCamera = GameObject.Find("AttachToARCamera");
            // The component is fetched by type name string and cast, so the cast fails if that
            // object lacks a VuforiaCamera component.
            vuforiaCamera = (VuforiaCamera)attachToARCamera.GetComponent("VuforiaCamera");
        }
        /// <summary>
        /// Passes the toggle state to the device torch and only logs whether the camera accepted
        /// it; the toggle is not reset on failure.
        /// </summary>
        private void OnClickLight(bool v)
        {
            bool tmpSetted = CameraDevice.Instance.SetFlashTorchMode(v);
            Debug.Log(tmpSetted);
        }
        void OnClickCaptureScreen()
        {
            screenManagerScript.OnSaveScreenshotPress();
        }
        /// <summary>
        /// While recording, the timer text shows and the screenshot button is disabled, so a
        /// capture cannot start during a recording; turning the toggle off re-enables it and ends
        /// the recording.
        /// </summary>
        void OnClickReco(bool v)
        {
            recoTime.gameObject.SetActive(v);
            if (v)
            {
                screenCaptureBtn.enabled = false;
                vuforiaCamera.Begin();
            }
            else
            {
                screenCaptureBtn.enabled = true;
                vuforiaCamera.End();
            }
        }
        public void SetFrameShow(bool show)
        {
            background.gameObject.SetActive(show);
        }
        public void SetNoticeShow(bool show)
        {
            noticeTrans.gameObject.SetActive(show);
        }
        public void Set2dDownloadShow(bool show)
        {
            download2dTrans.gameObject.SetActive(show);
        }

        /// <summary>
        /// Switches between two exclusive layouts: true shows the menu and record controls and
        /// hides the background, notice, loading and download views; false does the reverse.
        /// </summary>
        public void AfterLoadedShow(bool after)
        {
            menuObj.gameObject.SetActive(after);
            recoTrans.gameObject.SetActive(after);
            background.gameObject.SetActive(!after);
            noticeTrans.gameObject.SetActive(!after);
            loadTrans.gameObject.SetActive(!after);
            download2dTrans.gameObject.SetActive(!after);
        }
        /// <summary>
        /// Formats a 0 to 1 fraction as a percent with one decimal, e.g. 0.256 becomes about 25.6
        /// percent, with the sign placed according to the current culture.
        /// </summary>
        public void SetDownloadProgress(double x)
        {
            downloadText.text = string.Format("{0:P1}", x);
        }
        /// <summary>
        /// The loading view and the notice are kept mutually exclusive; the Size child is looked up
        /// again on each call.
        /// </summary>
        public void SetLoadShow(bool show, string s = "数据加载中")
        {
            loadTrans.gameObject.SetActive(show);
            loadTrans.Find("Size").GetComponent<Text>().text = s;
            noticeTrans.gameObject.SetActive(!show);
        }
        /// <summary>
        /// Resets to the default state: frame, menu, notice and record controls visible, resource,
        /// download and loading views hidden.
        /// </summary>
        public override void Show()
        {
            base.Show();
            background.gameObject.SetActive(true);
            menuObj.gameObject.SetActive(true);
            noticeTrans.gameObject.SetActive(true);
            recoTrans.gameObject.SetActive(true);
            checkResurcePanle.gameObject.SetActive(false);
            download2dTrans.gameObject.SetActive(false);
            loadTrans.gameObject.SetActive(false);
         }

        /// <summary>
        /// The open and close buttons swap visibility so only the one matching the animator's next
        /// trigger can be pressed.
        /// </summary>
        void OnClickMenuButton()
        {
            menuAni.SetTrigger("show");
            menuButton.gameObject.SetActive(false);  //相当于activeself的值修改为false.
            menuCloseBtn.gameObject.SetActive(true);
        }
        void OnClickMenuBack()
        {
            menuAni.SetTrigger("hide");
            menuButton.gameObject.SetActive(true);
            menuCloseBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Opens the resource panel and rebuilds its list from scratch, so it also serves as the
        /// refresh after a deletion.
        /// </summary>
        void OnClickCheckResource()
        {
            UISystem.Instance.HidePanel(PanelType.TopPanel);
            checkResurcePanle.gameObject.SetActive(true);

            hideAudioMenu = false;
            if (UISystem.Instance.audioMenuPanel.isShowing)
            {
                UISystem.Instance.HidePanel(PanelType.AudioMenuPanel);
                hideAudioMenu = true;
            }
            selectAllGo.SetActive(false);

            // List items are pooled under the scroll content: missing items are created and
            // surplus ones hidden, e.g. 2 existing items and 5 files creates 3 more, while 5 items
            // and 2 files hides items 2 to 4.
            fileNames = ResourceSystem.Instance.GetLocalResourceFileName();
            projectFileDic.Clear();
            if (resourceScrollRoot.childCount < fileNames.Count)
            {
                for (int i = resourceScrollRoot.childCount; i < fileNames.Count; i++)
                {
                    GameObject go = ResourceSystem.Instance.GenerateResourceItem();
                    go.transform.parent = resourceScrollRoot;
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0);
                }
            }
            else
            {
                for (int i = fileNames.Count; i < resourceScrollRoot.childCount; i++)
                {
                    resourceScrollRoot.GetChild(i).gameObject.SetActive(false);
                }
            }
            // The first fileNames.Count children are shown and filled in order, so child i always
            // stands for fileNames[i].
            for (int i = 0; i < fileNames.Count; i++)
            {
                Transform t = resourceScrollRoot.GetChild(i);
                t.gameObject.SetActive(true);
                // Resetting isOn on a reused item can fire the listener it kept from an earlier
                // opening; removing before adding keeps exactly one OnSelectSingle registration
                // per item.
                t.GetComponent<Toggle>().isOn = false;
                t.GetComponent<Toggle>().onValueChanged.RemoveListener(OnSelectSingle);
                t.GetComponent<Toggle>().onValueChanged.AddListener(OnSelectSingle);

                // PlayerPrefs holds two lookups: file name to project name, then project name to
                // size in megabytes.
                string projectName = PlayerPrefs.GetString(fileNames[i]);
                string size = PlayerPrefs.GetFloat(projectName).ToString() + "MB";
                t.Find("Label").GetComponent<Text>().text = projectName;
                t.Find("Size").GetComponent<Text>().text = size;
                // When two files share a project name, the dictionary keeps the first file.
                if (!projectFileDic.ContainsKey(projectName))
                {
                    projectFileDic[projectName] = fileNames[i];
                }
            }
            // With no files only the tip shows; otherwise the select-all label shows the file
            // count and delete starts disabled until an item is checked.
            tip.gameObject.SetActive(fileNames.Count == 0);
            deleteBtn.gameObject.SetActive(!(fileNames.Count == 0));
            selectBtn.gameObject.SetActive(!(fileNames.Count == 0));
            selectNum.text = string.Format("全选({0:G})", fileNames.Count);
            deleteBtn.interactable = false;


        }

       private void OnClickMore()
        {
            Debug.Log("查看更多");
           
            Application.OpenURL("http://ar-guide.example/AR-Picture/index.html");
        }
        /// <summary>
        /// Bound to both the open and the close button, so each click flips the panel's active
        /// state; the notice and about handlers work the same way.
        /// </summary>
        void OnClickHelp()
        {
            helpPanel.gameObject.SetActive(!helpPanel.gameObject.activeInHierarchy);

        }
        void OnClickNotice()
        {
            noticePanel.gameObject.SetActive(!noticePanel.gameObject.activeInHierarchy);
        }
        void OnClickAbout()
        {
            aboutPanel.gameObject.SetActive(!aboutPanel.gameObject.activeInHierarchy);
        }
        /// <summary>
        /// Recounts active items on each toggle change, ignoring hidden pooled ones: with 3 visible
        /// and 2 checked, the checkmark goes off and delete stays enabled. With no visible items
        /// both counts are zero, so the checkmark would show.
        /// </summary>
        void OnSelectSingle(bool select)
        {
            int selectNum = 0;
            int totalNum = 0;
            if(!select)
            {
                selectAllGo.SetActive(false);
            }
            for (int i = 0; i < resourceScrollRoot.childCount; i++)
            {
                if(resourceScrollRoot.GetChild(i).gameObject.activeInHierarchy)
                {
                    totalNum++;
                    if (resourceScrollRoot.GetChild(i).GetComponent<Toggle>().isOn)
                        selectNum++;
                }
               
            }
            selectAllGo.SetActive(selectNum == totalNum);
            deleteBtn.interactable = selectNum > 0;
        }
        /// <summary>
        /// Flips every item, hidden ones included, to the opposite of the current checkmark; each
        /// change fires OnSelectSingle, which updates the delete button, and the checkmark is then
        /// set explicitly.
        /// </summary>
        void OnClickSelectA()
        {
            bool selectAll = selectAllGo.activeInHierarchy;
            for (int i = 0; i < resourceScrollRoot.childCount; i++)
                resourceScrollRoot.GetChild(i).GetComponent<Toggle>().isOn = !selectAll;
            selectAllGo.SetActive(!selectAll);
        }
        void OnClickSelectAll(bool select)
        {
            for (int i = 0; i < resourceScrollRoot.childCount; i++)
                resourceScrollRoot.GetChild(i).GetComponent<Toggle>().isOn = select;
            deleteBtn.interactable = select;
        }
        /// <summary>
        /// The deletion runs only in the popup's confirm callback.
        /// </summary>
        void OnClickDelect()
        {
            UISystem.Instance.ShowPopup("是否确认删除资源", false, false, null, () =>
            {
                selectFiles.Clear();
                for (int i = 0; i < resourceScrollRoot.childCount; i++)
                {
                    // Only visible, checked items count, and each one's label text is mapped back
                    // to its file through projectFileDic.
                    if (resourceScrollRoot.GetChild(i).gameObject.activeInHierarchy && resourceScrollRoot.GetChild(i).GetComponent<Toggle>().isOn)
                    {
                        string projectName = resourceScrollRoot.GetChild(i).Find("Label").GetComponent<Text>().text;
                        string file = projectFileDic[projectName];
                        if (!selectFiles.Contains(file))
                            selectFiles.Add(file);
                    }
                }

                for (int i = 0; i < selectFiles.Count; i++)
                {
                    ResourceSystem.Instance.DeleteResource(selectFiles[i]);
                }
                // Rebuilding the list clears all checks and updates the counts before the done
                // message appears.
                OnClickCheckResource();
                UISystem.Instance.ShowPopup("已删除", true, false, null, null);
            });

        }
    }
}
