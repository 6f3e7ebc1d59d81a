/*
 * Runs a city scene. Entering shows the first child of the root and fires "startAnimator", exiting
 * fires "endAnimator", and both entry paths clear the selected info button. Clicking a city button
 * copies its title, info, audio name and image from its ButtonInfomation and hands them to the
 * city panel through UISystem. PlaySecond3DMusic and SecondMean drive a separate Animator for
 * numbered buttons, first pausing all sounds so only the newly chosen track, if any, plays. No
 * current track is recorded, and the inherited SystemPause does nothing.
 */
using UnityEngine;

namespace NORTERIX
{
    /// <summary>
    /// 城市系统
    /// </summary>
    public class CitySystem : SubSystem
    {
        //当前信息按钮
        private ButtonInfomation currentInfo;

        //标题，信息，音频，图片
        private string title;
        /// <summary>
        /// Copies of the clicked button's values, kept until the next click and only passed on to
        /// the city panel.
        /// </summary>
        private string info;
        private string audioName;
        private string image;

        /// <summary>
        /// All setup, including the Animator taken from the first child and the prefix, happens in
        /// the base constructor.
        /// </summary>
        public CitySystem(EVENT_TYPE t, Transform trans) : base(t, trans)
        {
            
        }

        public override void Enter()
        {
            base.Enter();
            // base.Enter activates the root itself; this also activates its first child, the one
            // holding the Animator.
            rootTrans.GetChild(0).gameObject.SetActive(true);
            anim.SetTrigger("startAnimator");
            currentInfo = null;
        }

        public override void ReEnter()
        {
            base.ReEnter();
            rootTrans.GetChild(0).gameObject.SetActive(true);
            // ReEnter restarts the intro animation from its trigger instead of only restoring
            // speed.
            anim.SetTrigger("startAnimator");
            currentInfo = null;
        }

        /// <summary>
        /// Plays the closing animation only; the root and first child stay active and no audio is
        /// paused.
        /// </summary>
        public override void Exit()
        {
            base.Exit();
            anim.SetTrigger("endAnimator");
        }

        /// <summary>
        /// 点击展示城市信息
        /// </summary>
        /// <param name="btn"></param>
        public void OnClickCityInfo(GameObject btn)
        {
            Debug.Log("这里点击了什么");
            // GetComponent returns null when btn has no ButtonInfomation, and the following reads
            // would then throw.
            currentInfo = btn.GetComponent<ButtonInfomation>();
            title = currentInfo.title;
            info = currentInfo.info;
            audioName = currentInfo.audioName;
            image = currentInfo.imageName;
            // Opens the city panel, then fills it with the copied values.
            UISystem.Instance.ShowPanel(PanelType.City, true, true);
            UISystem.Instance.cityPanel.SetData(title, info, audioName, image);
        }
        /// <summary>
        /// musicname is used both as the trigger name on anim1 and as the audio name, after all
        /// sounds are paused. "unbutton" fires only its trigger and plays nothing. "zeroButton"
        /// fires "SwitchAni" before its own trigger. Any other name fires that name and plays it.
        /// Example: "twoButton" fires trigger "twoButton" and plays "twoButton" under prefix.
        /// </summary>
        public void PlaySecond3DMusic(string musicname,Animator anim1)
        {
            AudioSystem.Instance.pauseAllsfx();
            Debug.Log("点击的是什么"+musicname);
            if (musicname == "unbutton")
            {
                anim1.SetTrigger(musicname);
                // Repeats the pause made at the top, so "unbutton" ends with nothing playing.
                AudioSystem.Instance.pauseAllsfx();
            }
            else if(musicname== "zeroButton")
            {
                anim1.SetTrigger("SwitchAni");
                anim1.SetTrigger(musicname);
                AudioSystem.Instance.PlaySfx(prefix, musicname, true);
            }
            else
            {
                anim1.SetTrigger(musicname);
                AudioSystem.Instance.PlaySfx(prefix, musicname, true);
            }
        }
        /// <summary>
        /// Like the animation scene's version but with no saved track. Each case pauses all sounds,
        /// fires the button's triggers on anim1 and plays bgm1 only when it is non-empty. Every
        /// case ends by firing "close" on anim1 whether or not audio played. The button trigger and
        /// "close" are set in the same call, so anim1's controller sees both pending together.
        /// </summary>
        public void SecondMean(SecondMean_EVENT_TYPE name, string bgm1, Animator anim1)
        {
            Debug.Log("fghhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhh");
            // Enum values with no case do nothing here, not even pausing audio.
            switch (name)
            {
                case SecondMean_EVENT_TYPE.ZERO_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("ZERO-------------------------------zero");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("zeroButton");
                    Debug.Log(prefix + "oooooooooooooo" + bgm1);
                    if (bgm1 != "")
                    {
                        Debug.Log("11");
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                case SecondMean_EVENT_TYPE.ONE_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("oneo-------------------------------one");
                    Debug.Log(rootTrans.gameObject.name);
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("oneButton");
                    Debug.Log(prefix + "111111111111111111111" + bgm1);
                    if (bgm1 != "")
                    {
                        Debug.Log("22");
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                case SecondMean_EVENT_TYPE.TWO_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("two-------------------------------two");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("twoButton");
                    Debug.Log(rootTrans.gameObject.name);
                    if (bgm1 != "")
                    {
                        Debug.Log("33");
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                case SecondMean_EVENT_TYPE.THREE_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("three-------------------------------three");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("threeButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                case SecondMean_EVENT_TYPE.FOUR_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("four-------------------------------four");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("fourButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                case SecondMean_EVENT_TYPE.FIVE_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("five-------------------------------five");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("fiveButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                // SIX through EIGHT skip the "SwitchAni" trigger that the earlier cases fire.
                case SecondMean_EVENT_TYPE.SIX_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("six-------------------------------six");
                    anim1.SetTrigger("sixButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                case SecondMean_EVENT_TYPE.SEVEN_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("seven-------------------------------seven");
                    anim1.SetTrigger("sevenButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
                case SecondMean_EVENT_TYPE.EIGHT_Button:
                    AudioSystem.Instance.pauseAllsfx();
                    Debug.Log("eight-------------------------------eight");
                    anim1.SetTrigger("eightButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                    }
                    anim1.SetTrigger("close");
                    break;
            }
        }
    }
}
