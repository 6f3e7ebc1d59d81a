/*
 * Drives the scan, loading and content display when Vuforia cloud recognition finds or loses a
 * target. On found, it checks ResourceSystem's state in order: downloading, waiting to download,
 * then ready. While downloading it shows loading progress. While waiting it hides the content held
 * under the camera point and starts the loading animation. When ready it may show content through
 * LoadedShow, then stops the target finder. On lost, it follows the same branches, hides or moves
 * the current system's content, and restarts recognition. The close flag, set by ReStartScan and
 * cleared on found, makes loss leave the current content alone.
 */
using NORTERIX;
using UnityEngine;

/// <summary>
/// 识别到物体显示内容
/// </summary>
public class CloudRecoTrackableEventHandler : DefaultTrackableEventHandler
{
    private static CloudRecoTrackableEventHandler _instance;
    /// <summary>
    /// Finds the handler in the scene on first access and caches it in _instance for later calls.
    /// </summary>
    public static CloudRecoTrackableEventHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<CloudRecoTrackableEventHandler>().GetComponent<CloudRecoTrackableEventHandler>();
            }
            return _instance;
        }
    }

    public ScanLine m_ScanLine;
    public CloudRecoContentManager m_CloudRecoContentManager;
    public Vuforia.CloudRecoBehaviour cloudRecoBehavior;

    /// <summary>
    /// True from OnTrackingFound until OnTrackingLost. It is also reset to false when
    /// ResourceSystem.start is -1.
    /// </summary>
    public bool focusOn = false;

    /// <summary>
    /// When true, OnTrackingLost skips the hide, pause and move-in-front-of-camera block for the
    /// current system.
    /// </summary>
    private bool close = false;
    /// <summary>
    /// 开始
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 当识别到扫描的物体时
    /// </summary>
    protected override void OnTrackingFound()
    {
        focusOn = true;
        close = false;
        

        Debug.Log("<color=blue>OnTrackingFound()</color>");
     

        // These three checks exclude each other. A download in progress wins over a pending one,
        // and the ready path runs only when neither applies.
        if (ResourceSystem.Instance.IsDownloading())
        {
            ResourceSystem.Instance.ShowLoadToDownload(CloudRecoEventHandler.Instance.currentMetadata.size);
            ResourceSystem.Instance.GetLoadingAnimator().SetTrigger("startloading");
        }
        else if (ResourceSystem.Instance.WaitDownload())
        {
            m_ScanLine.ShowScanLine(false);
            //清除正在使用的东西
            if (ResourceSystem.Instance.cameraPoint.transform.childCount > 0)
            {
                GameObject cloneGameobject = ResourceSystem.Instance.cameraPoint.transform.GetChild(0).gameObject;
                ResourceSystem.Instance.SetRenderFalse(cloneGameobject.transform, false);
                ResourceSystem.Instance.SetGameObjShow(cloneGameobject, ResourceSystem.Instance.gameObject, false);
                SystemManager.Instance.GetSystemByGameobject(cloneGameobject).Pause();
            }
            ResourceSystem.Instance.ShowLoadToDownload(CloudRecoEventHandler.Instance.currentMetadata.size);
           
            ResourceSystem.Instance.GetLoadingAnimator().SetTrigger("start");
        }
        else
        {
            print("found 我是服务端呀:-------（" + ResourceSystem.Instance.start);
            // With start 0, the scan line is hidden and no content is shown. With -1, the method
            // returns before the tracker is touched, so recognition keeps running. Any other value
            // shows content.
            if (ResourceSystem.Instance.start == 0)
            {
                m_ScanLine.ShowScanLine(false);
            }
            else if (ResourceSystem.Instance.start == -1)
            {
                focusOn = false;
                return;
            }
            else
            {
                LoadedShow();
            }
          
            // Stopping the target finder holds off further cloud queries while this target is
            // tracked. OnTrackingLost calls StartRecognition to resume them.
            Vuforia.ObjectTracker tracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>();
            

            if (tracker != null)
            {
                tracker.TargetFinder.Stop();

                if (m_ScanLine)
                {
                    m_ScanLine.ShowScanLine(false);
                }
            }
        }
    }

    /// <summary>
    /// Looks up a system by the metadata prefix, but displays the current system's root. The
    /// looked-up system only decides between EnterSystem and ReEnterSystem through isFirst.
    /// </summary>
    public void LoadedShow()
    {
        GameObject content = null;
        //在这里加载内容
        if (CloudRecoEventHandler.Instance.currentMetadata != null)
        {
            BaseSystem sys = SystemManager.Instance.GetSystemByPrefix(CloudRecoEventHandler.Instance.currentMetadata.prefix);
            if (sys != null)
            {
                content = SystemManager.Instance.GetCurrentSys().rootTransform.gameObject;
                //如果扫描的图片和之前一样，不进行新加载
                if (ResourceSystem.Instance.cameraPoint.transform.childCount > 0)
                {
                    GameObject cloneGameobject = ResourceSystem.Instance.cameraPoint.transform.GetChild(0).gameObject;
                    if (cloneGameobject != content)
                    {
                        ResourceSystem.Instance.SetRenderFalse(cloneGameobject.transform, false);
                        ResourceSystem.Instance.SetGameObjShow(cloneGameobject, ResourceSystem.Instance.gameObject, false);
                        SystemManager.Instance.GetSystemByGameobject(cloneGameobject).Pause();
                        ResourceSystem.Instance.SetGameObjShow(content, CloudRecoContentManager.Instance.place, false);
                        ResourceSystem.Instance.SetRenderFalse(content.transform, true);
                        if (sys.isFirst)
                        {
                            SystemManager.Instance.GetCurrentSys().EnterSystem();
                        }
                        else
                        {
                            SystemManager.Instance.ReEnterSystem(sys);
                        }
                    }
                    else
                    {
                        ResourceSystem.Instance.SetRenderFalse(content.transform, true);
                        ResourceSystem.Instance.SetGameObjShow(content, CloudRecoContentManager.Instance.place, true);
                    }
                }
                else
                {
                    if (sys.isFirst)
                    {
                        // A system shown for the first time is entered only once AudioSystem
                        // reports its init is over. Otherwise this call returns and shows nothing.
                        if (NORTERIX.AudioSystem.Instance.isInitOver)
                        {
                            ResourceSystem.Instance.SetGameObjShow(content, CloudRecoContentManager.Instance.place, false);
                            ResourceSystem.Instance.SetRenderFalse(content.transform, true);
                            SystemManager.Instance.GetCurrentSys().EnterSystem();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        ResourceSystem.Instance.SetGameObjShow(content, CloudRecoContentManager.Instance.place, false);
                        ResourceSystem.Instance.SetRenderFalse(content.transform, true);
                        SystemManager.Instance.ReEnterSystem(sys);
                    }
                }



            }
            // Logs the resolved system, which may be null when no system matches the prefix.
            print("系统是否生成：" + sys);
        }
    }

    /// <summary>
    /// 当没有识别扫描的物体时
    /// </summary>
    protected override void OnTrackingLost()
    {
        focusOn = false;
        Debug.Log("<color=blue>OnTrackingLost()</color>");
        // Losing the target mid-download hides the loading display, and ShowScan is called with
        // false and true.
        if (ResourceSystem.Instance.IsDownloading())
        {
            ResourceSystem.Instance.HideLoading(ResourceSystem.Instance.IsDownloading());
            NORTERIX.UISystem.Instance.ShowScan(false, true);
        }
        else if (ResourceSystem.Instance.WaitDownload())
        {
            if (m_ScanLine != null)
            {
                // Takes the false branch of IsDownloading here, so the scan line is shown.
                m_ScanLine.ShowScanLine(!ResourceSystem.Instance.IsDownloading());
            }
            NORTERIX.UISystem.Instance.ShowScan(false, false);
            ResourceSystem.Instance.HideLoading(ResourceSystem.Instance.IsDownloading());
        }
        else
        {
            if (ResourceSystem.Instance.start == 0)
            {
                if (m_ScanLine != null)
                {
                    m_ScanLine.ShowScanLine(false);
                }
                NORTERIX.UISystem.Instance.ShowScan(true, false);
            }
            // Set when a character is kept in front of the camera. It keeps the scan line hidden
            // after recognition restarts.
            bool cu = false;
            if (m_CloudRecoContentManager && !close)
            {
                if (SystemManager.Instance.GetCurrentSys() != null)
                {
                    // Returning here also skips clearing trackables and restarting recognition.
                    if (SystemManager.Instance.GetCurrentSys().rootTransform == null)
                    {
                        return;
                    }
                    GameObject game = SystemManager.Instance.GetCurrentSys().rootTransform.gameObject;
                    // A character system that is not on its first entry stays visible in front of
                    // the camera. Every other system is hidden, moved under the ResourceSystem
                    // object and paused.
                    if (SystemManager.Instance.GetCurrentSys().sysType == ModeSystemType.Character)
                    {
                        if (!SystemManager.Instance.GetCurrentSys().isFirst)
                        {
                            print("暂停？空");
                            cu = true;
                            ResourceSystem.Instance.SetGameObjInFrontOfCamera(game);
                            m_ScanLine.ShowScanLine(false);
                        }
                        else
                        {
                            print("mei暂停？空");
                            ResourceSystem.Instance.SetRenderFalse(game.transform, false);
                            ResourceSystem.Instance.SetGameObjShow(game, ResourceSystem.Instance.gameObject, false);
                            SystemManager.Instance.Pause();
                        }
                    }
                    else
                    {
                        ResourceSystem.Instance.SetRenderFalse(game.transform, false);
                        ResourceSystem.Instance.SetGameObjShow(game, ResourceSystem.Instance.gameObject, false);
                        SystemManager.Instance.Pause();
                        NORTERIX.UISystem.Instance.ShowScan(false, false);
                    }
                }
            }

            Vuforia.ObjectTracker tracker = Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>();

            if (tracker != null)
            {
                // Clearing the found trackables before StartRecognition lets the same target, or a
                // new one, be recognised and fire OnTrackingFound again.
                tracker.TargetFinder.ClearTrackables(false);
                tracker.TargetFinder.StartRecognition();
                if (m_ScanLine && !cu)
                {
                   

                    //是否显示识别扫描条
                    if (ResourceSystem.Instance.start == 0)
                    {
                        m_ScanLine.ShowScanLine(false);
                    }
                    else
                    {
                        m_ScanLine.ShowScanLine(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Disabling and re-enabling the CloudRecoBehaviour restarts cloud recognition. Setting close
    /// means the next loss will not hide or pause content.
    /// </summary>
    public void ReStartScan() {
        cloudRecoBehavior.enabled = false;
        cloudRecoBehavior.enabled = true;
        m_ScanLine.ShowScanLine(true);
        close = true;
        UISystem.Instance.HidePanel(PanelType.AudioMenuPanel);
        UISystem.Instance.HidePanel(PanelType.TopPanel);
    }

    /// <summary>
    /// Turns cloud recognition and the scan line on or off together.
    /// </summary>
    public void OpenScan(bool open, bool show) {
        cloudRecoBehavior.enabled = open;
        m_ScanLine.ShowScanLine(open);
    }
};
