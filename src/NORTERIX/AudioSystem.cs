/*
 * Keeps a two-level table of sound entries and plays them through child AudioSource objects that
 * are named after each sound. InitAudio stores the current metadata prefix and loads the
 * "<prefix>_audio" XML. The HandleXml coroutine then loads the matching asset bundle and each
 * clip, and fills soundDic under the XML root element's name. After that it sets isInitOver and
 * either shows the loaded content or resumes scanning. PlaySfx, ReplaySfx, PauseSfx and Mute act
 * on the per-sound children, and RemoveAudio destroys those children and drops a prefix's entries.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;


namespace NORTERIX{

	public class AudioSystem : MonoBehaviour {

		private static AudioSystem _instance;
		/// <summary>
		/// Found with FindObjectOfType on first access and cached, so an AudioSystem must exist in
		/// the scene before anything calls Instance.
		/// </summary>
		public static AudioSystem Instance{
			get{
				if(_instance == null)
					_instance = GameObject.FindObjectOfType<AudioSystem>().GetComponent<AudioSystem>();
				return _instance;
			}
		}
		
		/// <summary>
		/// 音频控制系统的数据记录方式为两级字典：
		/// 第一级字典key为资源包的prefix，第二级字典key为音频文件的文件名
		/// 第二级字典value为SoundInfo音频信息类
		/// </summary>
		public Dictionary<string, Dictionary<string, SoundInfo>> soundDic= new Dictionary<string, Dictionary<string, SoundInfo>>();

		/// <summary>
		/// Source for introduction audio; PlayIntroduceSfx fills it from the "Systemplayer" object
		/// when it is still null.
		/// </summary>
		public AudioSource player;
		private string prefix;
		/// <summary>
		/// Reset to false at the start of InitAudio and set true when HandleXml finishes;
		/// CharacterSystem.InitAudio sets it directly when there is no audio bundle.
		/// </summary>
		public bool isInitOver = false;
		#region 初始化音频信息系统
		public void InitAudio(){
			isInitOver = false;
			// Kept in a field because HandleXml runs later and builds the bundle name from it.
			prefix = CloudRecoEventHandler.Instance.currentMetadata.prefix;
			ResourceSystem.Instance.LoadLocalAssetSync<TextAsset>( prefix + "_audio", prefix+"_audio",
			                                                      (x)=>{
				StartCoroutine(HandleXml(x));
			});
		}

		/// <summary>
		/// 初始化公有音频信息.
		/// </summary>
		public void InitCommonAudio(){
			string str = Resources.Load("xml/common_audio").ToString();
			XmlDocument doc = new XmlDocument ();
			doc.LoadXml (str);
			XmlElement root = doc.DocumentElement;
			str = null;
			doc = null;
			// Entries are keyed by the XML root element name, so a second call finds the key and
			// does nothing.
			if(!soundDic.ContainsKey(root.Name)){
				soundDic[root.Name] = new Dictionary<string, SoundInfo> ();
				foreach(XmlElement item in root){
					soundDic[root.Name][item.GetAttribute("name")] = new SoundInfo(item.GetAttribute("name"),
					                                                              item.GetAttribute("type"),
					                                                              item.GetAttribute("isloop"));
					
					// Clips come from the Resources path "commonaudio/<name>"; a missing or
					// non-numeric volume attribute makes float.Parse throw.
					ResourceRequest t = Resources.LoadAsync("commonaudio/"+item.GetAttribute("name"),typeof(AudioClip));
					if (t != null) {
						soundDic[root.Name] [item.GetAttribute ("name")].clip = t.asset as AudioClip;
						soundDic[root.Name] [item.GetAttribute ("name")].volume = float.Parse (item.GetAttribute ("volume"));
					}
				}
				Resources.UnloadUnusedAssets ();
			}
		}

		IEnumerator HandleXml(TextAsset textasset){
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml(textasset.text);
			XmlElement root = doc.DocumentElement;
			AssetBundle bundle = null;
			// The yield waits until LoadAssetBundle has finished and its callback has set bundle.
			yield return ResourceSystem.Instance.LoadAssetBundle(prefix+"_audio", (x)=>{
				bundle = x;
			} );

			foreach(XmlElement item in root)
			{
				// Each clip is requested and awaited in turn, so clips load one after another
				// rather than in parallel.
				AssetBundleRequest t = bundle.LoadAssetAsync(item.GetAttribute("name"), typeof(AudioClip));

				yield return t;
				// The inner table is created on the first item only; lookups by prefix find it
				// only when the root element is named like the prefix.
				if(!soundDic.ContainsKey(root.Name)){
					soundDic[root.Name] = new Dictionary<string, SoundInfo>();
				}

				soundDic[root.Name][item.GetAttribute("name")] = new SoundInfo(item.GetAttribute("name"),
				                                                               item.GetAttribute("type"),
				                                                               item.GetAttribute("isloop"));
				soundDic[root.Name][item.GetAttribute("name")].clip = t.asset as AudioClip;
				soundDic[root.Name][item.GetAttribute("name")].volume = float.Parse(item.GetAttribute("volume"));
			}
			isInitOver = true;
			if(CloudRecoTrackableEventHandler.Instance.focusOn){
				CloudRecoTrackableEventHandler.Instance.LoadedShow();
			}else{
				CloudRecoTrackableEventHandler.Instance.m_ScanLine.ShowScanLine(true);
				UISystem.Instance.ShowScan(false, false);
			}
		}


		/// <summary>
		/// 移除音频信息.
		/// </summary>
		/// <param name="prefix">资源包prefix.</param>
		public void RemoveAudio(string prefix){
			if(soundDic.ContainsKey(prefix)){
				// Keys are copied first because the dictionary is changed inside the loop.
				List<string> keys = new List<string>( soundDic[prefix].Keys);
				for( int i = 0; i < keys.Count; i++){
					// Destroys the child AudioSource object that PlaySfx created for this sound,
					// if one exists.
					Transform t = transform.Find(keys[i]);
					if(t != null){
						Destroy(t.gameObject);
					}				
					soundDic[prefix][keys[i]] = null;
					soundDic[prefix].Remove(keys[i]);
				}

				soundDic[prefix] = null;
				soundDic.Remove(prefix);
				Resources.UnloadUnusedAssets();
			}
		}
		#endregion

		#region 常规控制，播放，暂停...
		/// <summary>
		/// This is the AudioSource on this object itself, not a per-sound child; PauseBgm needs
		/// PlayBgm to have set it first.
		/// </summary>
		private AudioSource currentBgmSource;
		public void PlayBgm(string key, string name){
			SoundInfo info = null;
			soundDic[key].TryGetValue(name, out info);
			currentBgmSource = transform.GetComponent<AudioSource>();
			currentBgmSource.clip = info.clip;
			currentBgmSource.Play ();
		}
		public void PauseBgm(){
			currentBgmSource.Pause();
		}
		public void pauseAllsfx(){
			// GetComponentsInChildren also returns the root object's own source, so the BGM is
			// paused too, unlike Mute.
			AudioSource[] all = GameObject.Find("AudioSystem").GetComponentsInChildren<AudioSource>();
			foreach (AudioSource item in all) {
				item.Pause();
			}
		}
		/// <summary>
		/// On the first play of a name, a child object with that name and an AudioSource is created
		/// and then reused. If the same clip is already playing, the call does nothing. If that
		/// clip is stopped or paused, it resumes, or starts from 0 when restart is true. A
		/// different clip resets loop, volume, clip and position before playing.
		/// </summary>
		public void PlaySfx(string key, string name, bool restart = false){
			SoundInfo info = null;
			if(!soundDic.ContainsKey (key)) {
				return;
			}
			soundDic[key].TryGetValue(name, out info);
			if(info != null){

				GameObject go  = null;

				if(transform.Find(name) == null){
					go = new GameObject (name);
					go.transform.SetParent(transform);
					go.AddComponent<AudioSource>();
				}
				else{
					go = transform.Find(name).gameObject;
				}

				AudioSource source = go.transform.GetComponent<AudioSource>();
				source.enabled = true;

				if(source.clip != null && source.clip == info.clip){
					if(!source.isPlaying){
						if(restart)
							source.time = 0;
						source.Play();
					}
				}else{
					source.loop = info.isLoop;
					source.volume = info.volume;
					source.clip = info.clip;
					source.time = 0;
					source.Play();
				}
			}
		}
		public void ReplaySfx(string key, string name, int time = -1){
			
			Transform t = transform.Find(name);
			if(t != null)
			{
				// A non-negative time seeks to that many seconds, so 0 restarts. For -1, the sound
				// resumes only if its position has moved from 0.
				if(time != -1){
					t.GetComponent<AudioSource>().time = time;
					t.GetComponent<AudioSource>().Play();
				}else if(t.GetComponent<AudioSource>().time != 0){
					t.GetComponent<AudioSource>().Play();
				}
			}
		}

		public void PauseSfx(string key, string name){
			print ("暂停了 ~~~~~~~~~~");
			Transform t = transform.Find(name);
			if(t != null)
			{
				t.GetComponent<AudioSource>().Pause();
			}
		}
		#endregion

		#region 播放介绍音频
		/// <summary>
		/// Looks the name up under the current metadata prefix; play false only pauses the shared
		/// player.
		/// </summary>
		public void PlayIntroduceSfx(string name, bool play){
			if(player==null){
				player = GameObject.Find ("Systemplayer").GetComponent<AudioSource> ();
			}

			
			if(play){
				SoundInfo info = null;
				soundDic[CloudRecoEventHandler.Instance.currentMetadata.prefix].TryGetValue(name, out info);
				if(info != null){
					player.loop = info.isLoop;
					player.volume = info.volume;
					// The clip is reassigned only when it differs from the one already loaded.
					if(player.clip == null || player.clip != info.clip){
						player.clip = info.clip;
					}
					player.Play();
				}
			}else{
				player.Pause();
			}
		}
		#endregion

		/// <summary>
		/// Configures a caller-supplied source with loop, volume and clip, but does not start
		/// playback.
		/// </summary>
		public void PreLoadSfx(string name, AudioSource source){
			SoundInfo info = null;
			soundDic[CloudRecoEventHandler.Instance.currentMetadata.prefix].TryGetValue(name, out info);
			if(info != null){
				source.loop = info.isLoop;
				source.volume = info.volume;
				source.clip = info.clip;
			}
		}

		public void Mute(){
			// Only direct children are paused, so the BGM source on this object keeps playing.
			for (int i = 0; i < transform.childCount; i++) {
				if (transform.GetChild (i).GetComponent<AudioSource> () != null) {
					transform.GetChild (i).GetComponent<AudioSource> ().Pause ();
				}
			}
		}
	}

	/// <summary>
	/// Describes one sound entry; the loaders set clip and volume after construction.
	/// </summary>
	public class SoundInfo{

		public string name;
		public string type;
		public bool isLoop;
		public AudioClip clip;
		public float volume;

		public SoundInfo(string n, string t, string i){
			name = n;
			type = t;
			// isLoop is true only for the exact, case-sensitive string "true"; any other value,
			// including an empty one, gives false.
			isLoop = i == "true" ? true:false;
		}
	}
}
