/*
 * Manages AR content assets. It keeps loaded AssetBundles and instantiated main objects in
 * dictionaries keyed by bundle name, downloads missing bundles into a "Project_<prefix>" folder,
 * and moves a loading placeholder onto or off the tracked target. A typical pass starts with
 * PLoadDownloadAssetbundle, which decides from PlayerPrefs and on-disk file sizes whether a city's
 * bundles are complete. ShowLoadToDownload and LoadRemoteObject then fetch missing bundles while
 * Update reports downlength against totalLength, and WaitForUpdateEnd re-enables scanning once
 * FinishUpdate clears needUpdate. PreloadAssetAsync then loads the main bundle and its
 * dependencies from disk, and GenerateMainObject instantiates "<prefix>_<prefix>". ReleaseResource
 * and DeleteResource undo that state, so the shared fields (needDownloadList, needUpdate,
 * downlength, totalLength) make call order matter.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using UnityEngine;
using System.Timers;
using System.Collections.Generic;



namespace NORTERIX
{


	public class ResourceSystem : MonoBehaviour
	{
		private double x = 0;
		public delegate void HandleCreatedObject (GameObject go);
		/// <summary>
		/// Static, so the cache is shared by every instance; keyed by the
		/// "&lt;prefix&gt;_&lt;prefix&gt;" asset name, filled by pGenerateMainObjectSync and
		/// emptied per key by ReleaseResource and DeleteResource.
		/// </summary>
		static Dictionary<string, GameObject> createdGameObject = new Dictionary<string, GameObject> ();
		/// <summary>
		/// Total download bytes per metadata prefix, computed once in ShowLoadToDownload so the
		/// length query is not repeated for a prefix already seen.
		/// </summary>
		Dictionary<string, long> downloadSizeDic = new Dictionary<string, long> ();
		public GameObject loadingBox = null;
		private static ResourceSystem _instance;
		/// <summary>
		/// Lazily finds the first ResourceSystem in the scene on first read, so one must exist by
		/// then; later reads return the cached reference.
		/// </summary>
		public static ResourceSystem Instance {
			get {
				if (_instance == null) {
					_instance = FindObjectOfType<ResourceSystem> ().GetComponent<ResourceSystem>();
				}
				return _instance;
			}
		}
		HttpDownLoad http;
		/// <summary>
		/// Base address; each bundle's download URL is this string with the bundle name appended.
		/// </summary>
		public string url;
		private string resPath;
		private GameObject box;
		private GameObject buttonBox;
		private GameObject optionItem;
		private GameObject resourceItem;
		private Animator loadingAnimator;
		private GameObject loadingObj;
		private GameObject genetateLoadingObj;
		#region 数据
		/// <summary>
		/// Bundle name to loaded AssetBundle, shared by LoadAssetBundle, loadAssetSync,
		/// pLoadAssetBundleAsync and both release paths.
		/// </summary>
		public Dictionary<string,AssetBundle> allAssetBundles=new Dictionary<string, AssetBundle> ();
		/// <summary>
		/// Prefix to every bundle name registered for it (main plus dependencies), so
		/// ReleaseResource and DeleteResource know which bundles to unload.
		/// </summary>
		Dictionary<string, List<string>> prefixAssetBundleDic = new Dictionary<string, List<string>> ();
		public  bool needUpdate = false;
		/// <summary>
		/// Expected byte count of the current download and the denominator of the progress in
		/// Update; downlength is the running count of received bytes.
		/// </summary>
		long totalLength;
		long downlength;
		TextMesh loadtext;
		public GameObject cameraPoint;//相机指向

		string currentDownloadCity;//当前下载的城市
		public int start = -1;//是否准备加载完成 -1准备加载   0 加载中    1  加载完成
		/// <summary>
		/// Cleared by PLoadDownloadAssetbundle when files on disk are smaller than expected;
		/// WaitDownload returns it while the list is non-empty.
		/// </summary>
		bool resourceTrue = true;
		/// <summary>
		/// Bundle names queued for download, main bundle first, built by PLoadDownloadAssetbundle
		/// and consumed by the length and download methods.
		/// </summary>
		List<string> needDownloadList = new List<string> ();
		#endregion
		#region guanliqi
		/// <summary>
		/// 系统初始化
		/// </summary>
		void Start()
		{
			url = "http://files.example/ArContent/Android/";
			InitSystem ();
		}
		public void InitSystem(){
			// Resets download state, then starts preloading the UI templates; resPath is the
			// Resources subfolder, so the box template resolves to "prefeb/box".
			http = new HttpDownLoad ();
			needDownloadList.Clear ();
			needUpdate = false;
			resPath = "prefeb";
			StartCoroutine (PreloadLoadingObject ());
		}

		#endregion
		#region 在线资源下载
		/// <summary>
		/// 开始更新界面
		/// </summary>
		void StartUpdate(){
			// Setting needUpdate turns on progress display in Update and keeps WaitForUpdateEnd
			// looping until FinishUpdate clears it.
			needUpdate = true;
			print ("-------关闭扫描------");
			CloudRecoTrackableEventHandler.Instance.OpenScan (false,false);
			downlength = 0;
		}

		void Update () {
			if (needUpdate) {
				// Progress fraction: with downlength 2,500,000 and totalLength 10,000,000, x is
				// 0.25 and the P1 format shows about 25.0%. Relies on loadtext having been set by
				// ShowLoadToDownload before needUpdate becomes true.
				x = (double)downlength / totalLength;
				loadtext.text = string.Format ("下载进度：{0:P1}", x);
				UISystem.Instance.menupanel.SetDownloadProgress (x);
			}
		}
		/// <summary>
		/// 结束更新，清理标志位
		/// </summary>
		void FinishUpdate(){
			// Passed to the downloader as the completion method; clearing needUpdate is what
			// releases the wait loop in WaitForUpdateEnd.
			needUpdate = false;
			needDownloadList.Clear ();
			downlength = 0;
		}
		/// <summary>
		/// 等待更新完毕
		/// </summary>
		/// <returns>The for update end.</returns>
		/// <param name="name">Name.</param>
		IEnumerator WaitForUpdateEnd(string name){
			// Checks needUpdate once per frame; only after the download ends does it record
			// completion, restore scanning and hide the placeholder.
			yield return new WaitForEndOfFrame ();
			while (needUpdate) {
				yield return new WaitForEndOfFrame ();
			}
            // The completion flag is keyed by currentDownloadCity, not by the name argument;
            // PLoadDownloadAssetbundle reads this key to skip the size check next time.
            PlayerPrefs.SetInt ("download_" + currentDownloadCity, 1);
			print ("------------所有下载完成,请对准目标-----------");
			print ("-------开启扫描------");
			CloudRecoTrackableEventHandler.Instance.OpenScan (true,false);
			HideLoading (false);
			UISystem.Instance.ShowScan (false,false);
			// With the target still focused, UpdateFinish is posted carrying name; otherwise only
			// the scan line is shown again and nothing is posted.
			if (CloudRecoTrackableEventHandler.Instance.focusOn) {
				MsgSystem.Instance.PostMessage (CloudRecoEventHandler.Instance.currentMetadata.prefix, EVENT_TYPE.EVENT_UpdateFinish, name);
			} else {
                
                CloudRecoTrackableEventHandler.Instance.m_ScanLine.ShowScanLine (true);
			}
         


		}
		/// <summary>
		/// 交出已加载的assetbundle
		/// </summary>
		public IEnumerator LoadAssetBundle(string assetBundleName, Action<AssetBundle> handler)
		{
			// Loads nothing: it hands back a bundle already in allAssetBundles, or null when that
			// name was never loaded, and calls handler before the coroutine ends.
			AssetBundle bundle = null;
			allAssetBundles.TryGetValue (assetBundleName, out bundle);
			handler (bundle);
			yield break;
		}
		public void LoadLocalAssetSync<T>(string assetBundleName, string assetName, Action<T> hander) where T : UnityEngine.Object
		{
			// Despite the name, loading is asynchronous; hander runs on a later frame, and only
			// when the bundle is loaded and the asset is found.
			StartCoroutine(loadAssetSync(assetBundleName, assetName, hander));

		}
		IEnumerator loadAssetSync<T>(string assetBundleName, string assetName, Action<T> hander) where T : UnityEngine.Object
		{

			AssetBundle assetbundle = null;
			allAssetBundles.TryGetValue (assetBundleName, out assetbundle);
			if (assetbundle != null) {
				print("此处异步加载");
				AssetBundleRequest request =assetbundle.LoadAssetAsync<T> (assetName);

				yield return request;
				if (request.asset != null) {
					print (request.asset +"3333333333333333333");
					hander (request.asset as T);
				} 
			} else {
				Debug.Log ("city_assetbundle_map中找不到"+assetBundleName+"的资源");
			}
		}
		#endregion
		#region 实时下载功能
		/// <summary>
		/// 计算出所有下载资源的总共大小
		/// </summary>
		/// <returns>The all download length.</returns>
		public long GetAllDownloadLength(){
			// Keys are bundle names, so a name listed twice collapses into one entry and is
			// counted once.
			Dictionary<string, string> localNameUrlMap = new Dictionary<string, string> ();
			for (int i = 0; i < needDownloadList.Count; i++) {
				localNameUrlMap[needDownloadList [i]] = url + needDownloadList [i];
			}
			return http.GetDownloadTotalLength (localNameUrlMap);
		}
		/// <summary>
		/// 从外网下载资源
		/// </summary>
		public void LoadRemoteObject(){
			Dictionary<string,string> localNameUrlMap = new Dictionary<string, string> ();
			for (int i = 0; i < needDownloadList.Count; i++) {
				localNameUrlMap[needDownloadList [i]] = url + needDownloadList [i];
			}
			// The guard stops a second call from starting another download while one is running.
			// DownLoad receives FinishUpdate as the end step and SetLoadingText as the byte
			// counter, writing into the Project_<prefix> folder.
			if(!needUpdate){
				http.DownLoad (localNameUrlMap, Tools.GetExternalPath (true,false)+"/Project_"+CloudRecoEventHandler.Instance.currentMetadata.prefix,FinishUpdate,SetLoadingText);
				StartUpdate ();

				// needDownloadList[0] is the main bundle name, so the list must be non-empty here;
				// that name is posted with UpdateFinish when the wait ends.
				StartCoroutine (WaitForUpdateEnd (needDownloadList[0]));
			}

		}
		public GameObject GenerateBox(string name)
		{
			// The template is loaded only when the field is null, so name matters only on the
			// first call or when PreloadLoadingObject has not filled it; later calls clone the
			// cached prefab.
			if (box == null) {
				box = Resources.Load (resPath + "/"+name, typeof(GameObject)) as GameObject;
			}
			return GameObject.Instantiate (box);
		}
		public GameObject GenerateButtonbox(string name)
		{
			// Same caching as GenerateBox: once buttonBox is set, the name argument is ignored.
			if (buttonBox == null) {
				buttonBox = Resources.Load (resPath + "/"+name, typeof(GameObject)) as GameObject;
			}
			return GameObject.Instantiate (buttonBox);
		}
		public GameObject GenerateOptionItem(string name)
		{
			// Same caching rule; optionItem is not preloaded, so the first call's name decides the
			// template for every later call.
			if (optionItem == null) {
				optionItem = Resources.Load (resPath + "/"+name, typeof(GameObject)) as GameObject;
			}
			return GameObject.Instantiate (optionItem);
		}
		public GameObject GenerateResourceItem()
		{
			if (resourceItem == null) {
				resourceItem = Resources.Load (resPath + "/ResourceItem", typeof(GameObject)) as GameObject;
			}
			return GameObject.Instantiate (resourceItem);
		}
		/// <summary>
		/// 加载加载缓冲面板prefab
		/// </summary>
		/// <returns>The loading object.</returns>
		public IEnumerator PreloadLoadingObject(){
			
			// Loads the loading, box, buttonbox and ResourceItem templates one after another,
			// skipping any already set; a failed load leaves that field null.
			if (loadingObj == null) {
				

				ResourceRequest request = Resources.LoadAsync (resPath + "/loading", typeof(GameObject));
				yield return request;
				if (request.asset != null) {
					
					loadingObj = request.asset as GameObject;

				} 
			}
			if (box == null) {
				

				ResourceRequest request = Resources.LoadAsync (resPath + "/box", typeof(GameObject));
				yield return request;
				if (request.asset != null) {
					
					box = request.asset as GameObject;

				} 
				
			}
			if (buttonBox == null) {
				

				ResourceRequest request = Resources.LoadAsync (resPath + "/buttonbox", typeof(GameObject));
				yield return request;
				if (request.asset != null) {

					buttonBox = request.asset as GameObject;

				} 

			}
			if (resourceItem == null) {
				ResourceRequest request = Resources.LoadAsync (resPath + "/ResourceItem", typeof(GameObject));
				yield return request;
				if (request.asset != null) {

					resourceItem = request.asset as GameObject;
				}
			}

		}
		public Animator GetLoadingAnimator(){
			// Cached after first use; taken from the first Animator under the single loading
			// instance.
			if (loadingAnimator == null) {
				loadingAnimator = GetLoadingObject ().GetComponentInChildren<Animator> ();
			}
			return loadingAnimator;
		}
		public GameObject GetLoadingObject(){
			// Instantiates the loading prefab only once, then drops the prefab reference and
			// unloads unused assets so the template can be freed. Every later call returns the
			// same instance, so PreloadLoadingObject must have finished before the first call.
			if (genetateLoadingObj == null) {
				genetateLoadingObj = GameObject.Instantiate (loadingObj);
				loadingObj = null;
				Resources.UnloadUnusedAssets ();


			} else {
				return genetateLoadingObj;
			}
			return genetateLoadingObj;
		}
		/// <summary>
		/// 设置资源未知，缩放大小以和缓存动画保持一致
		/// </summary>
		/// <param name="length">Length.</param>
		public void ShowLoadToDownload(double length){
			if (loadingBox != null) {
				loadingBox.gameObject.SetActive (true);
			}
			// Parents the placeholder under the tracked target's place, makes it visible and runs
			// its animation; length is only displayed, with N format giving two decimals, so 12.5
			// shows as "12.50M".
			setLoadingObjShow (GetLoadingObject(), CloudRecoContentManager.Instance.place);
			CloudRecoContentManager.Instance.HandleAugmentation ();
			SetRenderFalse (GetLoadingObject ().transform,true);
			GetLoadingAnimator ().speed = 1;
			loadtext = GetLoadingObject ().GetComponentInChildren<TextMesh> ();
			loadtext.text = string.Format ("资源包大小：{0:N}M",length);
			UISystem.Instance.AfterScanShow ();
			// The byte total is queried once per prefix and reused, and it, not length, becomes
			// totalLength for the progress display.
			if (!downloadSizeDic.ContainsKey (CloudRecoEventHandler.Instance.currentMetadata.prefix)) {
				downloadSizeDic [CloudRecoEventHandler.Instance.currentMetadata.prefix] = GetAllDownloadLength ();
			}
			totalLength = downloadSizeDic [CloudRecoEventHandler.Instance.currentMetadata.prefix];
		}
		/// <summary>
		/// 更新结束，加载至缓冲动画
		/// </summary>
		public void SwitchToLoad(){
			GetLoadingAnimator ().SetTrigger ("startloading");
			// Resetting downlength restarts the progress fraction at zero.
			downlength = 0;
		}
		/// <summary>
		/// 所有均已加载至本地，隐藏掉缓冲界面
		/// </summary>
		/// <param name="show2d">If set to <c>true</c> show2d.</param>
		public void HideLoading(bool show2d){
			// Stops the animation, hides every renderer and reparents the placeholder under this
			// object so it no longer follows the target.
			GetLoadingAnimator ().speed = 0;
			SetRenderFalse (GetLoadingObject().transform, false);
			setLoadingObjShow (GetLoadingObject (),ResourceSystem.Instance.gameObject);
			UISystem.Instance.ShowScan (show2d,false);
		}
		/// <summary>
		/// 设置缓冲资源显示进度
		/// </summary>
		/// <param name="len">Length.</param>
		public void SetLoadingText(long len){
			// Adds rather than sets, so len is the increment since the last report.
			downlength += len;

		}
		/// <summary>
		/// 判断加载缓存动画是否在定位目标下，如果在，显示资源，如果不在，删掉资源
		/// </summary>
		/// <returns><c>true</c>, if under cloud reco target was loadinged, <c>false</c> otherwise.</returns>
		public bool LoadingUnderCloudRecoTarget(){
			if (GetLoadingObject().transform.parent != null) {
				// True only when the placeholder's direct parent is the tracked target's place
				// object.
				return GetLoadingObject().transform.parent.gameObject == CloudRecoContentManager.Instance.place;
			}
			return false;
		}

		public void setLoadingObjShow(GameObject go,GameObject parent){
			if (!go.activeInHierarchy) {
				go.SetActive (true);
			}
			// Local transform is reset so the placeholder sits at the parent's origin with the
			// parent's scale and rotation.
			go.transform.SetParent (parent.transform);
			go.transform.localScale = new Vector3 (1f, 1f, 1f);
			go.transform.localEulerAngles = new Vector3 (0, 0, 0);
			go.transform.localPosition = new Vector3 (0, 0, 0);

		}

		public void SetGameObjShow(GameObject go,GameObject parent,bool needMove=false){
			// Parenting to this system's own object parks the content off the target, so every
			// ButtonTarget and CharacterTarget box is hidden; any other parent shows them.
			if (parent == ResourceSystem.Instance.gameObject) {
				ButtonTarget[] buttons = go.transform.GetComponentsInChildren<ButtonTarget> ();
				for (int i = 0, len = buttons.Length; i < len; i++) {
					buttons [i].SetBoxVisible (false);
				}
				CharacterTarget[] chars = go.transform.GetComponentsInChildren<CharacterTarget> ();
				for (int i = 0, len = chars.Length; i < len; i++) {
					chars [i].SetBoxVisible (false);
				}
			} else {
				ButtonTarget[] buttons = go.transform.GetComponentsInChildren<ButtonTarget> ();
				for (int i = 0, len = buttons.Length; i < len; i++) {
					buttons [i].SetBoxVisible (true);
				}
				CharacterTarget[] chars = go.transform.GetComponentsInChildren<CharacterTarget> ();
				for (int i = 0, len = chars.Length; i < len; i++) {
					chars [i].SetBoxVisible (true);
				}
			}
			// With needMove, placement goes to ObjectOutOfScreen using the metadata rotation, so
			// go must carry that component; otherwise CloudRecoEventHandler positions it.
			if (needMove) {
                Vector3 rotation = CloudRecoEventHandler.Instance.currentMetadata.rotationValue;
				go.transform.SetParent (parent.transform);
				go.GetComponent<ObjectOutOfScreen> ().Switch (parent.transform,rotation);
			} else {
				go.transform.SetParent (parent.transform);
				CloudRecoEventHandler.Instance.HandleObjTrans (go);

                // Checks place, not parent: when parent is place, go itself is a child, so the
                // count is at least one and focusOn stays unchanged.
                if (CloudRecoContentManager.Instance.place.transform.childCount == 0) {
					CloudRecoTrackableEventHandler.Instance.focusOn = false;
				}
			}
			if (!go.activeInHierarchy) {
				go.SetActive (true);
			}


		}

		public void SetGameObjInFrontOfCamera(GameObject go)
		{

			print ("脱卡了");
			if (!go.activeInHierarchy) {
				go.SetActive (true);
			}
			Vector3 rotation = CloudRecoEventHandler.Instance.currentMetadata.rotationValue;
			// go is attached and handed to ObjectOutOfScreen first; cameraPoint is moved to the
			// metadata position and rotation afterwards, and go follows as its child.
			go.transform.SetParent (cameraPoint.transform);

            go.GetComponent<ObjectOutOfScreen> ().Switch (cameraPoint.transform, rotation);
			cameraPoint.transform.position = CloudRecoEventHandler.Instance.currentMetadata.personTuoPosition;
			cameraPoint.transform.localEulerAngles = CloudRecoEventHandler.Instance.currentMetadata.personTuoRotation;
		}

		/// <summary>
		/// 隐藏模型
		/// </summary>
		/// <param name="trans">Trans.</param>
		/// <param name="value">If set to <c>false</c> value.</param>
		public void SetRenderFalse(Transform trans, bool value){
			// Renderers, colliders and canvases include inactive children, but lights are fetched
			// without that flag, so lights under inactive objects keep their state.
			Renderer[] renders = trans.GetComponentsInChildren<Renderer> (true);
			Collider[] colliders = trans.GetComponentsInChildren<Collider> (true);
			Canvas[] canvases = trans.GetComponentsInChildren<Canvas> (true);
			Light[] lights = trans.GetComponentsInChildren<Light> ();
			foreach (var item in renders) {
				item.enabled = value;
			}
			foreach (var item in colliders) {

				item.enabled = value;
			}
			foreach (var item in canvases) {
				
				item.enabled = value;
			}
			foreach (var item in lights) {

				item.enabled = value;
			}
		}
		/// <summary>
		/// 是否正在下载
		/// </summary>
		/// <returns><c>true</c>, if downloading was ised, <c>false</c> otherwise.</returns>
		public bool IsDownloading(){

			// Reports false before InitSystem has created the downloader.
			if (http != null) {
                return !http.isDone;
			} 
			return false;
		}
		#endregion
		#region 数据加载退出时释放
		/// <summary>
		/// 生成数据，毁掉结果返回至生成好的gameobject
		/// </summary>
		/// <param name="bundle">Bundle.</param>
		/// <param name="handler">Handler.</param>
		public void GenerateMainObject(AssetBundle bundle,Action<GameObject> handler){
			// The main asset is named "<prefix>_<prefix>", so prefix "abc" gives "abc_abc". A
			// cached instance is reused and handler runs at once; the bundle argument is used only
			// on a cache miss.
			string assetName = CloudRecoEventHandler.Instance.currentMetadata.prefix + "_" + CloudRecoEventHandler.Instance.currentMetadata.prefix;
			GameObject assetObj = null;
			createdGameObject.TryGetValue (assetName,out assetObj);
			if (assetObj == null) {
				StartCoroutine (pGenerateMainObjectSync (bundle, assetName, handler));
			} else {
				handler(assetObj);
			}



		}

		IEnumerator pGenerateMainObjectSync(AssetBundle bundle,string assetName,Action<GameObject> handler){
            Debug.Log ("异步加载资源中");
			

			AssetBundleRequest request = bundle.LoadAssetAsync<GameObject> (assetName);

			yield return request;
			// start becomes 1 once the request ends, whether or not the asset was found.
			start = 1;
			if (request.asset != null) {
				GameObject go = GameObject.Instantiate (request.asset as GameObject);
				// The instance is cached before handler runs; Unload(false) frees the bundle data
				// but keeps objects already loaded from it. If the asset is null, handler is never
				// called.
				createdGameObject [assetName] = go;
				Debug.Log ("异步加载资源完成");

				handler (go);
				bundle.Unload (false);
			}


		}
		/// <summary>
		/// 预加载本地所有资源
		/// </summary>
		/// <param name="prefix">Prefix.</param>
		/// <param name="handle">Handle.</param>
		public void PreloadAssetAsync(string prefix,Action<GameObject> handle){
			StartCoroutine (pLoadAssetBundleAsync (prefix,handle));
		}
		IEnumerator pLoadAssetBundleAsync(string prefix,Action<GameObject> allhandleOver){
                Debug.Log("开始从本地加载assetbundle");
                UISystem.Instance.ShowScan(true,false);
                CloudRecoTrackableEventHandler.Instance.m_ScanLine.ShowScanLine(false);
                // Registers the main and dependency names under prefix, then loads each from the
                // external Project_ folder, skipping any already in allAssetBundles; start is 0
                // while a file is being read.
                List<string> depList = CloudRecoEventHandler.Instance.currentMetadata.assetbundleDic;
                string mainName = CloudRecoEventHandler.Instance.currentMetadata.prefix + "_" +
                                  CloudRecoEventHandler.Instance.currentMetadata.prefix;
                if (!prefixAssetBundleDic.ContainsKey(prefix))
                {
                    prefixAssetBundleDic[prefix] = new List<string>();
                }
                if (!prefixAssetBundleDic[prefix].Contains(mainName))
                {
                    prefixAssetBundleDic[prefix].Add(mainName);
                }
                bool loadFinish = true;
                AssetBundle mainBundle = null;
                allAssetBundles.TryGetValue(mainName, out mainBundle);

                float time = Time.time;
                if (mainBundle == null)
                {
                    AssetBundleCreateRequest createRequest = null;
                    var path = Tools.GetExternalPath(false) + "/Project_" +
                               CloudRecoEventHandler.Instance.currentMetadata.prefix + "/" + mainName;
                    if (File.Exists(path))
                    {
                        start = 0;
                        createRequest = AssetBundle.LoadFromFileAsync(path);
                        yield return createRequest;


                    }
                    // A null request means the file was absent; a null bundle means it could not
                    // be read. Either way start returns to -1, focus is dropped, a popup offers to
                    // re-download by deleting the folder, and loading stops.
                    if (createRequest == null || createRequest.assetBundle == null)
                    {

                        loadFinish = false;
                        start = -1;
                        Debug.Log("本地找不到资源：" + mainName);
                        CloudRecoTrackableEventHandler.Instance.focusOn = false;
                        UISystem.Instance.ShowScan(false,false);
                        UISystem.Instance.ShowPopup("资源出现错误，是否重新下载？",false,false,null,() =>
                        {
                            DeleteResource("Project_" + prefix);
                        });
                        yield break;

                    }
                    else{
                        mainBundle = createRequest.assetBundle;
                        allAssetBundles[mainName] = mainBundle;
                    }

                }
                // Dependencies are loaded one at a time in list order, each waiting for the
                // previous one, and each failure is handled like the main bundle's.
                for (int i = 0; i < depList.Count; i++)
                {

                    if (!prefixAssetBundleDic[prefix].Contains(depList[i]))
                    {

                        prefixAssetBundleDic[prefix].Add(depList[i]);
                    }

                    AssetBundle bundle = null;

                    allAssetBundles.TryGetValue(depList[i], out bundle);
                    if (bundle == null)
                    {
                        AssetBundleCreateRequest createRequest = null;
                        var path = Tools.GetExternalPath(false) + "/Project_" +
                                   CloudRecoEventHandler.Instance.currentMetadata.prefix + "/" + depList[i];
                        if (File.Exists(path))
                        {
                            start = 0;
                            createRequest = AssetBundle.LoadFromFileAsync(path);
                            yield return createRequest;


                        }
                        if (createRequest == null || createRequest.assetBundle == null)
                        {
                            loadFinish = false;
                            start = -1;
                            Debug.Log("本地找不到资源：" + depList[i]);
                            CloudRecoTrackableEventHandler.Instance.focusOn = false;
                            UISystem.Instance.ShowScan(false, false);
                            UISystem.Instance.ShowPopup("资源出现错误，是否重新下载？", false, false, null, () =>
                            {
                                DeleteResource("Project_" + prefix);
                            });
                            yield break;

                        }
                        else
                        {
                            bundle = createRequest.assetBundle;
                            allAssetBundles[depList[i]] = bundle;
                        }
                    }
                }
                Debug.Log(string.Format("total: {0} ms", Time.time - time));
                Debug.Log("本地assetbundle加载完毕");

                // Every failure path leaves through yield break, so this point is reached with
                // loadFinish still true; the object is generated only when a handler was given.
                if (loadFinish)
                {
                    print("全部预加载（异步加载完毕）");
                    if (allhandleOver != null)
                    {
                        GenerateMainObject(mainBundle, allhandleOver);
                    }
                }
                else
                {
                    UISystem.Instance.ShowScan(false,false);
					start = 1;
                }
			
		}
		/// <summary>
		/// 释放当前系统加载的(下载)资源
		/// </summary>
		/// <param name="prefix">Prefix.</param>
		public void ReleaseResource(string prefix){
			// prefix must already be registered by pLoadAssetBundleAsync, since the dictionary
			// indexer throws for a missing key. Unload(true) also destroys objects loaded from
			// each bundle, and each name is removed even when its entry was null.
			for (int i = 0; i < prefixAssetBundleDic[prefix].Count; i++) {
				if (allAssetBundles.ContainsKey (prefixAssetBundleDic [prefix] [i]) && allAssetBundles [prefixAssetBundleDic [prefix] [i]] != null) {
					allAssetBundles [prefixAssetBundleDic [prefix] [i]].Unload (true);
                 
				}

				allAssetBundles.Remove (prefixAssetBundleDic [prefix] [i]);

			}
			prefixAssetBundleDic.Remove (prefix);
            // The main instance uses the same "<prefix>_<prefix>" key as GenerateMainObject, so it
            // is destroyed with its bundles.
            string tempName = prefix + "_" + prefix;
            if (createdGameObject.ContainsKey(tempName))
                Destroy(createdGameObject[tempName]);
            createdGameObject.Remove(tempName);
            Resources.UnloadUnusedAssets();

       
		}
		/// <summary>
		/// 等待下载
		/// </summary>
		/// <returns><c>true</c>, if download was waited, <c>false</c> otherwise.</returns>
		public bool WaitDownload(){
			// An empty queue means nothing to wait for; otherwise the result is whether the
			// on-disk check passed.
			if (needDownloadList.Count == 0) {
				
				return false;
			} else {
				return resourceTrue;
			}

		}
		/// <summary>
		/// 清除等待下载
		/// </summary>
		public void ClearWaitDownload(){
			needDownloadList.Clear ();
		}
		#endregion
		public long GetRightLength(){
			// Same query as GetAllDownloadLength but never cached, so PLoadDownloadAssetbundle
			// always compares against a fresh total.
			Dictionary<string, string> localNameUrlMap = new Dictionary<string, string> ();
			for (int i = 0; i < needDownloadList.Count; i++) {
				localNameUrlMap [needDownloadList [i]] = url + needDownloadList [i];
			}
			return http.GetDownloadTotalLength (localNameUrlMap);
		}
		/// <summary>
		/// 预下载外网资源
		/// </summary>
		/// <param name="cityName">City name.</param>
		public void PLoadDownloadAssetbundle(string cityName){
			
			resourceTrue = true;
			currentDownloadCity = cityName;

            // A stored flag of 1 skips every file check and posts UpdateFinish at once.
            if (PlayerPrefs.GetInt("download_" + cityName) == 1)
            {
                

                MsgSystem.Instance.PostMessage(CloudRecoEventHandler.Instance.currentMetadata.prefix, EVENT_TYPE.EVENT_UpdateFinish, cityName);
            }
            else
            {
                string mainName = cityName + "_" + cityName;
                // Queue order is the main bundle first, then each dependency once.
                List<string> depList = CloudRecoEventHandler.Instance.currentMetadata.assetbundleDic;
                needDownloadList.Clear();
                if (!needDownloadList.Contains(mainName))
                {
                    needDownloadList.Add(mainName);
                }
                for (int i = 0; i < depList.Count; i++)
                {
                    if (!needDownloadList.Contains(depList[i]))
                    {
                        needDownloadList.Add(depList[i]);
                    }
                }
                long len = 0;
                string resName = Tools.GetExternalPath() + "/Project_" + cityName;

                // Sums only files directly in Project_<city>; subfolders are not counted.
                if (Directory.Exists(resName))
                {
                    DirectoryInfo folder = new DirectoryInfo(resName);
                    FileInfo[] files = folder.GetFiles();
                    foreach (var item in files)
                    {
                        len += item.Length;
                    }
                }
                // Zero bytes means nothing is on disk: the placeholder is put on the target with
                // renderers off, and the queue stays filled for WaitDownload to report.
                if (len == 0)
                {
                    setLoadingObjShow(GetLoadingObject(), CloudRecoContentManager.Instance.place);
                    CloudRecoContentManager.Instance.HandleAugmentation();
                    SetRenderFalse(GetLoadingObject().transform, false);
                }
                else
                {

                    totalLength = GetRightLength();
                    // Fewer bytes than expected is treated as corrupt, so 8,000,000 on disk
                    // against 10,000,000 expected shows the re-download popup, while 10,000,000 or
                    // more marks the city complete and stores its flag.
                    if (len < totalLength)
                    {
                        resourceTrue = false;
                        CloudRecoTrackableEventHandler.Instance.focusOn = false;
                        UISystem.Instance.ShowScan(false,false);
                        UISystem.Instance.ShowPopup("资源下载出现错误，是否重新下载？", false, false, null,
                            () => { 
								DeleteResource("Project_"+cityName);
                            });
                    }
                    else
                    {
                        resourceTrue = true;
                        MsgSystem.Instance.PostMessage(CloudRecoEventHandler.Instance.currentMetadata.prefix, EVENT_TYPE.EVENT_UpdateFinish, cityName);
                        PlayerPrefs.SetInt("download_" + cityName, 1);
                    }
                }
            }
            
        }
        public void Download(string name,string url,Action<bool,string> callBack){
            // Saves one file into a fixed device gallery folder, created on first use, and
            // forwards callBack to the downloader.
            string share = "/storage/emulated/0/DCIM/ARPhoto";
			if (!Directory.Exists (share)) {
				Directory.CreateDirectory (share);
			}
            
            StartCoroutine(http.DownloadSingle(url, share, name, callBack));
        }

    
		/// <summary>
		/// 清除外网资源
		/// </summary>
		/// <param name="prefix">Prefix.</param>

		public void DeleteResource(string prefix)
		{
                // prefix is a folder name such as "Project_abc", appended directly to the external
                // path; nothing happens when that folder is absent.
                string path = Tools.GetExternalPath() + prefix;
                if (Directory.Exists(path))
                {
                    DirectoryInfo info = new DirectoryInfo(path);
                    var files = info.GetFileSystemInfos();
                    
                    // Clears the folder's children before deleting the folder itself.
                    foreach (FileSystemInfo file in files)
                    {
                        Debug.Log("删除资源名称为："+ file.Name);
						if (file is DirectoryInfo) {
							DirectoryInfo temp = new DirectoryInfo (file.FullName);
							temp.Delete (true);
						} else {
							File.Delete(file.FullName);
						}
                    }
                    info.Delete (true);
                                   
                    // The city is the segment after the first underscore, so "Project_abc" gives
                    // "abc"; a city name containing an underscore is cut at it.
                    string cityTemp = prefix.Split ('_') [1];
                    string mainName = cityTemp + "_" + cityTemp;
                    if (prefixAssetBundleDic.ContainsKey(cityTemp))
                    {
                        for (int i = 0; i < prefixAssetBundleDic[cityTemp].Count; i++)
                        {
                            if (allAssetBundles.ContainsKey(prefixAssetBundleDic[cityTemp][i]))
                            {
                                if (allAssetBundles[prefixAssetBundleDic[cityTemp][i]] != null)
                                {
                                    allAssetBundles[prefixAssetBundleDic[cityTemp][i]].Unload(true);

                                }

                                allAssetBundles.Remove(prefixAssetBundleDic[cityTemp][i]);
                            }
                           
                        }
                    }
                    
                    AudioSystem.Instance.RemoveAudio(cityTemp);
                    // When the destroyed instance is the current system's root, scanning is
                    // restarted first so the view does not keep a deleted object.
                    if (createdGameObject.ContainsKey(mainName))
                    {
                        if (SystemManager.Instance.GetCurrentSys().rootTransform.gameObject == createdGameObject[mainName])
                        {
                            CloudRecoTrackableEventHandler.Instance.focusOn = false;
                            CloudRecoTrackableEventHandler.Instance.ReStartScan();
                            UISystem.Instance.ShowScan(false,false);
                        }
                        Destroy(createdGameObject[mainName]);
                        createdGameObject.Remove(mainName);
                    }

                    // Deletes the key whose name is stored under prefix before deleting prefix
                    // itself, since the value must be read first; removing the download flag
                    // forces a fresh check next time.
                    PlayerPrefs.DeleteKey(PlayerPrefs.GetString(prefix));
                    PlayerPrefs.DeleteKey(prefix);
                    PlayerPrefs.DeleteKey("download_" + cityTemp);

                    SystemManager.Instance.RemoveSystem(cityTemp);

                    // Bundles, audio, system entry and files are all gone before the recognition
                    // state is refreshed.
                    CloudRecoEventHandler.Instance.OnStateChanged(true);
                    Resources.UnloadUnusedAssets();
                }
         
        }
		public List<string> GetLocalResourceFileName()
		{
			// Returns names, not full paths, of every file or folder directly under the external
			// path whose name begins with "Project_".
			List<string> fileNames = new List<string> ();
			string filepath = Tools.GetExternalPath ();
			Debug.Log("external path:"+filepath);
			DirectoryInfo folder = new DirectoryInfo(filepath);
			FileSystemInfo[] files=folder.GetFileSystemInfos ();
			foreach (var item in files) {
				if (item.Name.StartsWith ("Project_")) {
					fileNames.Add (item.Name);
				}
			}
			return fileNames;
		}
	}
}
