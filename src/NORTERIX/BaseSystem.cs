/*
 * Gives a content mode a shared lifecycle around its root transform. Entering or re-entering shows
 * the top panel and marks the system active, Pause marks it inactive, and QuitSystem hides the
 * content, restarts scanning and mutes child sounds. CharacterSystem adds an animated character:
 * it reads optional button and audio-animator XML for the current prefix and maps menu buttons to
 * sounds. Depending on the metadata sayWay, it drives the Animator with one trigger or a timed
 * trigger sequence. Its coroutines run on CloudRecoEventHandler's MonoBehaviour and are stopped on
 * pause, on quit and before a new sound starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace NORTERIX
{
	public class BaseSystem
	{
		public Transform rootTransform;
		public ModeSystemType sysType;
		public string prefix;
		public bool isSystemActive = false;
		/// <summary>
		/// QuitSystem sets this back to true.
		/// </summary>
		public bool isFirst = true;
		

		public BaseSystem(Transform trans, ModeSystemType t)
		{
			rootTransform = trans;
			sysType = t;
		}

		public virtual void EnterSystem ()
		{
			UISystem.Instance.ShowPanel(PanelType.TopPanel, false,true);
			UISystem.Instance.AfterScanShow();
			Debug.Log("enter system : " + sysType);
			isSystemActive = true;
		}

		public virtual void ReEnter(){
			UISystem.Instance.AfterScanShow();
			UISystem.Instance.ShowPanel(PanelType.TopPanel, false,true);
			Debug.Log("reenter system : " + sysType);
			isSystemActive = true;
		}

		public virtual void ExitSystem ()
		{
			
		}

		/// <summary>
		/// Hides and detaches the content before scanning restarts, then pauses every per-sound
		/// child source.
		/// </summary>
		public virtual void QuitSystem()
		{
			ResourceSystem.Instance.SetRenderFalse(rootTransform, false);
			ResourceSystem.Instance.SetGameObjShow(rootTransform.gameObject, ResourceSystem.Instance.gameObject, false);
			UISystem.Instance.HidePanel(PanelType.TopPanel);
			CloudRecoTrackableEventHandler.Instance.ReStartScan();
			UISystem.Instance.ShowScan(false,false);
			AudioSystem.Instance.Mute();
			isFirst = true;
		}

		public virtual void Pause()
		{
			Debug.Log("pause system : " + sysType);
			isSystemActive = false;
		}

		public virtual void EnterSubSystem()
		{
			
		}
	}

	public class CharacterSystem : BaseSystem
	{
		private Animator anim;
		public string currentAudioName;
		private List<GameObjectClickTrigger> goList = new List<GameObjectClickTrigger>();
		/// <summary>
		/// Coroutine host for this non-MonoBehaviour class; StopAllCoroutines on it stops every
		/// coroutine that behaviour runs, not only this system's.
		/// </summary>
		private MonoBehaviour cloudrecoEventHandlerBehavior;
		/// <summary>
		/// Maps a button name to a sound name; EnterSystem and ReEnter read the "start" entry
		/// whenever the table is not empty.
		/// </summary>
		private Dictionary<string, string> buttonConfigDic = new Dictionary<string, string>();
		/// <summary>
		/// Maps a sound name to checkpoint element name to a pair of [trigger name, wait seconds as
		/// text].
		/// </summary>
		private Dictionary<string, Dictionary<string, List<string>>> audioAnimatorDic = new Dictionary<string, Dictionary<string, List<string>>> ();

		public CharacterSystem(Transform trans, ModeSystemType t):base(trans, t){
			cloudrecoEventHandlerBehavior = CloudRecoEventHandler.Instance.GetComponent<MonoBehaviour> ();

			//右侧角色菜单
			prefix = CloudRecoEventHandler.Instance.currentMetadata.prefix;
			// Both XML files are optional and are loaded only when the metadata lists their
			// bundles.
			if(CloudRecoEventHandler.Instance.currentMetadata.assetbundleDic.Contains(prefix+"_buttonconfig")){
				InitButtonConfig();
			}
			//javascript的角色动画和语音对齐
			if (CloudRecoEventHandler.Instance.currentMetadata.assetbundleDic.Contains (prefix + "_audioanimator")) {
				InitAudioAnimator ();
			}
			// Uses the first Animator found under the root; later calls on anim need one to exist.
			anim = rootTransform.GetComponentInChildren<Animator>();
			goList = new List<GameObjectClickTrigger>(rootTransform.GetComponentsInChildren<GameObjectClickTrigger>());
			currentAudioName = "";

		}

		/// <summary>
		/// Without an audio bundle, this runs the same completion steps that HandleXml runs after
		/// loading.
		/// </summary>
		public void InitAudio(){
			if(CloudRecoEventHandler.Instance.currentMetadata.assetbundleDic.Contains(prefix+"_audio")){
				AudioSystem.Instance.InitAudio();
			}else{
				AudioSystem.Instance.isInitOver = true;
				if(CloudRecoTrackableEventHandler.Instance.focusOn){
					CloudRecoTrackableEventHandler.Instance.LoadedShow();
				}else{
					CloudRecoTrackableEventHandler.Instance.m_ScanLine.ShowScanLine(true);
					UISystem.Instance.ShowScan(false, false);
				}
			}
		}

		public void InitButtonConfig(){
			buttonConfigDic.Clear();
			ResourceSystem.Instance.LoadLocalAssetSync<TextAsset>(prefix+"_buttonconfig", prefix+"_buttonconfig", HandleButtonXML);
		}
		//初始化角色音频和动画对齐数据信息
		private void InitAudioAnimator(){
			audioAnimatorDic.Clear ();
			ResourceSystem.Instance.LoadLocalAssetSync<TextAsset> (prefix + "_audioanimator", prefix + "_audioanimator", HandleAudioAnimatorXML);
		}

		private void HandleButtonXML(TextAsset textasset){
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml(textasset.text);
			System.Xml.XmlElement root = doc.DocumentElement;
			doc = null;
			foreach(System.Xml.XmlElement item in root)
			{
				// A repeated buttonname keeps the last sound; the keys become the audio menu's
				// entries.
				buttonConfigDic[item.GetAttribute("buttonname")] = item.GetAttribute("name");
			}
			List<string> keys = new List<string>();
			keys.AddRange(buttonConfigDic.Keys);
			UISystem.Instance.audioMenuPanel.SetData(keys);
		}
		//获取动画和音频对齐数据来自资源何源端的xml
		private void HandleAudioAnimatorXML(TextAsset textasset){
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			doc.LoadXml(textasset.text);
			System.Xml.XmlElement root = doc.DocumentElement;
			doc = null;
			foreach(System.Xml.XmlElement item in root)
			{
				// For example, an element named "hi" with checkpoints p1 (wave, 1.5) and p2 (nod,
				// 2) gives hi -> {p1:[wave,"1.5"], p2:[nod,"2"]}. Checkpoints with the same
				// element name overwrite each other.
				audioAnimatorDic[item.GetAttribute("name")] = new Dictionary<string, List<string>> ();
				foreach (System.Xml.XmlElement checkpoint in item) {
					audioAnimatorDic[item.GetAttribute("name")] [checkpoint.Name] = new List<string> ();
					audioAnimatorDic[item.GetAttribute("name")] [checkpoint.Name].Add (checkpoint.GetAttribute("name"));
					audioAnimatorDic[item.GetAttribute("name")] [checkpoint.Name].Add (checkpoint.GetAttribute("time"));
				}

			}
		}

		public void OnObjectClick(GameObject go){
			anim.SetTrigger("click");
		}

		/// <summary>
		/// Unknown buttons are ignored. The previous sound is paused and its timeline stopped
		/// before the new sound plays from 0. In the non-breakpoint mode, num picks the trigger,
		/// for example 2 gives "Ani2".
		/// </summary>
		public void PlayAudio(string btnname, int num){
			if(buttonConfigDic.ContainsKey(btnname)){
				if(!string.IsNullOrEmpty(currentAudioName)){
					AudioSystem.Instance.PauseSfx(prefix, currentAudioName);
					cloudrecoEventHandlerBehavior.StopAllCoroutines();
				}
					currentAudioName = buttonConfigDic[btnname];
					AudioSystem.Instance.PlaySfx(prefix, currentAudioName, true);
					//类似  javascript的箭头箭头指到哪 音频播放到哪
					if (CloudRecoEventHandler.Instance.currentMetadata.sayWay == "duandianSay") {
						cloudrecoEventHandlerBehavior.StartCoroutine (TalkAudio (currentAudioName));
					} 
					//类似普通人类模型一直说话一直动    一直说到结尾
					if (CloudRecoEventHandler.Instance.currentMetadata.sayWay == "noduandianSay") {
						anim.SetTrigger ("Ani" + num);
					}
			}
		}


		//根据javascript的跳跃标识来播放音频，动画
		public IEnumerator TalkAudio(string audioname){
			if (audioAnimatorDic.ContainsKey (audioname)) {
				List<string> keys = new List<string> (audioAnimatorDic [audioname].Keys);
				for (int i = 0; i < keys.Count; i++) {
					string animName = audioAnimatorDic [audioname] [keys[i]] [0];
					anim.SetTrigger (animName);
					float wait = float.Parse (audioAnimatorDic [audioname] [keys[i]] [1]);
					yield return new WaitForSeconds (wait);
				}
			}
		}

		/// <summary>
		/// Freezes the Animator and stops its coroutines, then releases the prefix's resources,
		/// unregisters the system and drops its sounds.
		/// </summary>
		public override void QuitSystem ()
		{
			base.QuitSystem ();
			anim.speed = 0;
			cloudrecoEventHandlerBehavior.StopAllCoroutines();
			UISystem.Instance.HidePanel(PanelType.AudioMenuPanel);
			ResourceSystem.Instance.ReleaseResource(prefix);
			SystemManager.Instance.RemoveSystem(prefix);
			AudioSystem.Instance.RemoveAudio(prefix);
		}

		public override void EnterSystem ()
		{
			base.EnterSystem();
			anim.speed = 1;
			// In "directly" mode, the sound named in metadata starts after metadata.wait seconds;
			// otherwise the menu is shown and the "start" sound plays at once.
			if (CloudRecoEventHandler.Instance.currentMetadata.directlyType == "directly") {
				Debug.Log ("2222222222222222222222222222");
				cloudrecoEventHandlerBehavior.StartCoroutine (waitMin (CloudRecoEventHandler.Instance.currentMetadata.wait));
				anim.SetTrigger ("startAnimator");
				Debug.Log ("3333333333333333333333333333");
			} else {
				if(buttonConfigDic.Count > 0)
				{
					UISystem.Instance.ShowPanel(PanelType.AudioMenuPanel, false,false);
					currentAudioName = buttonConfigDic["start"];
				}
				anim.SetTrigger("startAnimator");
				if(!string.IsNullOrEmpty(currentAudioName)){
					AudioSystem.Instance.PlaySfx(prefix, currentAudioName, true);
				}
			}
		}

		/// <summary>
		/// Plays MusicAnimatorName after the delay and applies the same sayWay split as PlayAudio,
		/// using metadata.animNum as the trigger.
		/// </summary>
		public IEnumerator waitMin(float wait){
			yield return new WaitForSeconds (wait);
			Debug.Log ("kkkkkkkkkkkkkkkkkkkkkkkkkkkkkkk"+currentAudioName);
			currentAudioName = CloudRecoEventHandler.Instance.currentMetadata.MusicAnimatorName;
			Debug.Log ("11111111111111111111111111111111"+currentAudioName);
			if(!string.IsNullOrEmpty(currentAudioName)){
				AudioSystem.Instance.PlaySfx(prefix, currentAudioName, true);
				if (CloudRecoEventHandler.Instance.currentMetadata.sayWay == "duandianSay") {
					cloudrecoEventHandlerBehavior.StartCoroutine (TalkAudio (currentAudioName));
				} 
				if (CloudRecoEventHandler.Instance.currentMetadata.sayWay == "noduandianSay") {
					Debug.Log(CloudRecoEventHandler.Instance.currentMetadata.animNum+"gggggggggg");
					anim.SetTrigger (CloudRecoEventHandler.Instance.currentMetadata.animNum);
				}
			}

		}

		/// <summary>
		/// Freezes the Animator, hides both panels, pauses the current sound and stops its timeline
		/// coroutine.
		/// </summary>
		public override void Pause ()
		{
			Debug.Log ("character pause~~~~~~~~~~~~~");
			base.Pause ();
			anim.speed = 0;

			UISystem.Instance.HidePanel(PanelType.TopPanel);
			UISystem.Instance.HidePanel(PanelType.AudioMenuPanel);
			AudioSystem.Instance.PauseSfx(prefix, currentAudioName);
			cloudrecoEventHandlerBehavior.StopAllCoroutines();
		}

		public override void ReEnter ()
		{
			// Because Pause stopped the timeline, a non-start sound restarts from 0 together with
			// TalkAudio; the start sound only resumes if its position has moved from 0.
			base.EnterSystem();
			anim.speed = 1;
			if(buttonConfigDic.Count > 0)
			{
				UISystem.Instance.ShowPanel(PanelType.AudioMenuPanel,false,true);
				if(currentAudioName != buttonConfigDic["start"])
				{
					AudioSystem.Instance.ReplaySfx(prefix, currentAudioName, 0);
					cloudrecoEventHandlerBehavior.StartCoroutine(TalkAudio(currentAudioName));
				}else{
					AudioSystem.Instance.ReplaySfx(prefix, currentAudioName, -1);
				}
			}
		}
	}
}
