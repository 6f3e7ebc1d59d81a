/*
 * Receives the cloud recognition results. A new result becomes currentMetadata, asks ResourceSystem
 * for the package (download or local) and has the image target track the picture. When the package
 * is on the device (EVENT_UpdateFinish), it loads it and makes the system for its mode, or makes the
 * prefix's system current again.
 */
using NORTERIX;
using UnityEngine;
using Vuforia;

public class CloudRecoEventHandler : MonoBehaviour, ICloudRecoEventHandler
{
    private static CloudRecoEventHandler _instance;
    public static CloudRecoEventHandler Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CloudRecoEventHandler>().GetComponent<CloudRecoEventHandler>();
            }
            return _instance;
        }
    }

    public CloudMetaData currentMetadata;

    void Start()
    {
        GetComponent<CloudRecoBehaviour>().RegisterEventHandler(this);
    }

    public void OnStateChanged(bool scanning)
    {
        if (scanning)
        {
            TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder.ClearTrackables(false);
        }
    }

    public void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult)
    {
        currentMetadata = new CloudMetaData(targetSearchResult);
        MsgSystem.Instance.AddListener(currentMetadata.prefix, EVENT_TYPE.EVENT_UpdateFinish, new MsgArg1(OnUpdateFinish));
        ResourceSystem.Instance.PLoadDownloadAssetbundle(currentMetadata.prefix);
        TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder.EnableTracking(targetSearchResult, CloudRecoTrackableEventHandler.Instance.gameObject);
    }

    //资源包已在本地: 已有系统的设为当前系统, 否则加载并生成系统
    private void OnUpdateFinish(object name)
    {
        string prefix = currentMetadata.prefix;
        BaseSystem sys = SystemManager.Instance.GetSystemByPrefix(prefix);
        if (sys != null)
        {
            SystemManager.Instance.SetCurrentSystem(sys);
            return;
        }
        bool character = currentMetadata.mode == "Two";
        ResourceSystem.Instance.PreloadAssetAsync(prefix, (go) =>
        {
            if (character)
            {
                SystemManager.Instance.NewCharacterSystem(go, prefix);
            }
            else
            {
                SystemManager.Instance.NewNavigationSystem(go, prefix);
            }
        });
    }

    //按元数据放置内容
    public void HandleObjTrans(GameObject go)
    {
        go.transform.localScale = currentMetadata.scaleValue;
        go.transform.localEulerAngles = currentMetadata.rotationValue;
        go.transform.localPosition = currentMetadata.posValue;
    }
}
