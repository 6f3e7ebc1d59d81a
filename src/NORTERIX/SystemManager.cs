/*
 * Keeps a single manager that stores systems by prefix string and tracks which one is current.
 * Start wires the global UI, resource, message and audio singletons, initialises UI and common
 * audio, then shows the menu panel. Creating a system for a new prefix makes it current and stores
 * it, while an existing prefix leaves both untouched. ReEnterSystem makes a given system current,
 * activates its root, refreshes augmentation content and calls its ReEnter.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORTERIX
{
    public class SystemManager : MonoBehaviour
    {
        /// <summary>
        /// 全局只存在一份的系统管理类（单例模式）
        /// </summary>
        private static SystemManager _instance;
        //当前系统
        private BaseSystem currentSys;

        //一些全局系统的引用
        private ResourceSystem resourceSystem;
        private MsgSystem msgSystem;
        private UISystem uiSystem;
        private AudioSystem audioSystem;

        //存储系统的字典
        private Dictionary<string, BaseSystem> SystemDic = new Dictionary<string, BaseSystem>();
        /// <summary>
        /// Found on first access by scanning the scene; if no SystemManager exists,
        /// FindObjectOfType returns null and the GetComponent call throws.
        /// </summary>
        public static SystemManager Instance
        {
            get {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<SystemManager>().GetComponent<SystemManager>();
                }
                return _instance;
            }
        }
        private void Awake()
        {
            // Caps the frame rate at 30 frames per second, set in Awake so it applies before any
            // Start runs.
            Application.targetFrameRate = 30;
        }

        // Use this for initialization
        void Start()
        {
            uiSystem = UISystem.Instance;
            resourceSystem = ResourceSystem.Instance;
            msgSystem = MsgSystem.Instance;
            audioSystem = AudioSystem.Instance;
            uiSystem.InitUISystem();
            audioSystem.InitCommonAudio();
            uiSystem.ShowPanel(PanelType.MenuPanel, false, true);
        }

        //创建角色系统
        public void NewCharacterSystem(GameObject go,string prefix)
        {
            // Only the first call for a prefix builds a system; a repeat call neither replaces the
            // stored one nor changes the current system.
            if (!SystemDic.ContainsKey(prefix))
            {
                CharacterSystem sys = new CharacterSystem(go.transform, ModeSystemType.Character);
                currentSys = sys;
                SystemDic[prefix] = sys;
                sys.InitAudio();
            }
        }

        //创建导览系统
        public void NewNavigationSystem(GameObject go, string prefix)
        {
            if (!SystemDic.ContainsKey(prefix))
            {
                NavigationSystem sys = new NavigationSystem(go.transform, ModeSystemType.Navigation);
                currentSys = sys;
                SystemDic[prefix] = sys;
            }
        }
        //设置当前系统
        public void SetCurrentSystem(BaseSystem sys)
        {
            currentSys = sys;
        }
        //根据前缀获得系统
        public BaseSystem GetSysByPrefix(string key)
        {
            return SystemDic.ContainsKey(key) ? SystemDic[key] : null;
        }

        //获得当前系统
        public BaseSystem GetCurrentSys()
        {
             return currentSys;
        }

        /// <summary>
        /// 获得当前的子系统 return<T>
        /// </summary>
        /// <returns></returns>
        public T GetCurrentSys<T>(ModeSystemType t) where T:BaseSystem
        {
            // The cast throws InvalidCastException if the current system is not a T; a null
            // current system yields null.
            return (T)currentSys;
        }

        //激活系统
        public void ReEnterSystem(BaseSystem sys)
        {
            currentSys = sys;
            // The root is activated before HandleAugmentation and ReEnter run.
            sys.rootTransform.gameObject.SetActive(true);
            CloudRecoContentManager.Instance.HandleAugmentation();
            sys.ReEnter();
        }

        //根据prefix获得系统
        public BaseSystem GetSystemByPrefix(string prefix)
        {
            return SystemDic.ContainsKey(prefix) ? SystemDic[prefix] : null;
        }

        //根据游戏物体获得系统
        public BaseSystem GetSystemByGameobject(GameObject go)
        {
            // Compares each stored system's root with go's transform; the first match is returned
            // and null means no match.
            foreach (var key in SystemDic.Keys)
            {
                if (SystemDic[key].rootTransform == go.transform)
                {
                    return SystemDic[key];
                }
            }

            return null;
        }

        //暂停当前系统
        public void Pause()
        {
            // Throws if no system has been made current yet.
            currentSys.Pause();
        }

        void Update()
        {
        }

        //移除系统
        public void RemoveSystem(string prefix)
        {
            if (SystemDic.ContainsKey(prefix))
            {
                // Only the dictionary entry goes; currentSys may still refer to the removed
                // system.
                SystemDic.Remove(prefix);
            }
        }
    }
}
