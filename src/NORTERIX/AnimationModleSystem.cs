/*
 * Drives one animated scene rooted at a Transform, pairing its Animator with background audio that
 * AudioSystem plays under the inherited prefix. Enter shows the root, runs the Animator at speed
 * 1, fires "startAnimator" and starts the constructor's track. SystemPause and Exit freeze the
 * Animator at speed 0 and pause whatever track is recorded in currentmusic, and ReEnter replays
 * that same track. SecondMean reacts to a numbered button on a separate Animator. For a non-empty
 * track name it makes that track current and restarts the main animation with it, so later pause
 * and resume calls follow the newest track.
 */
using UnityEngine;
namespace NORTERIX
{
    public class AnimationModleSystem:SubSystem
    {
       /// <summary>
       /// Default track name, fixed at construction; Enter always resets the current track back to
       /// it.
       /// </summary>
       private string bgmmusic;
       /// <summary>
       /// Name of the track that pause, exit and resume act on; SecondMean overwrites it with a
       /// button's track, and only Enter restores the default.
       /// </summary>
       private string currentmusic;
       /// <summary>
       /// Both fields start as the given bgm, so a ReEnter before any button press replays the
       /// default track.
       /// </summary>
       public AnimationModleSystem(EVENT_TYPE t ,Transform trans,string bgm): base(t,trans)
        {
            bgmmusic = bgm;
            currentmusic = bgmmusic;
        }
       public override void Enter()
        {
            base.Enter();
            rootTrans.gameObject.SetActive(true);
            anim.speed = 1;
            anim.SetTrigger("startAnimator");
            // Reset here so a track picked by an earlier button does not carry over into a fresh
            // entry.
            currentmusic = bgmmusic;
            AudioSystem.Instance.PlaySfx(prefix, bgmmusic, true);
        }

       /// <summary>
       /// Restarts the main scene animation, mutes AudioSystem, then replays mus with a final
       /// argument of 0, where ReEnter passes -1. SecondMean calls this right after PlaySfx of the
       /// same name.
       /// </summary>
       public void Replay(string mus)
        {
            Debug.Log("这里点击了什么");
            anim.SetTrigger("startAnimator");
            AudioSystem.Instance.Mute();
            AudioSystem.Instance.ReplaySfx(prefix, mus, 0);
        }

       /// <summary>
       /// Resumes after SystemPause: shows the root again and sets the Animator speed back to 1
       /// without re-firing "startAnimator", then replays currentmusic, which may be a button's
       /// track rather than the default.
       /// </summary>
       public override void ReEnter()
        {
            base.ReEnter();
            rootTrans.gameObject.SetActive(true);
            anim.speed = 1;
            AudioSystem.Instance.ReplaySfx(prefix, currentmusic, -1);
        }

       /// <summary>
       /// Pauses the current track and freezes the Animator by setting its speed to 0; ReEnter
       /// undoes both.
       /// </summary>
       public override void SystemPause()
        {
            base.SystemPause();
            AudioSystem.Instance.PauseSfx(prefix, currentmusic);
            anim.speed = 0;
        }

       /// <summary>
       /// Same freeze and pause as SystemPause with the base Exit run between them, then the whole
       /// root is hidden.
       /// </summary>
       public override void Exit()
        {
            anim.speed = 0;
            base.Exit();
            AudioSystem.Instance.PauseSfx(prefix, currentmusic);
            rootTrans.gameObject.SetActive(false);
        }


       /// <summary>
       /// Only fires the "click" trigger on the main Animator; no audio or stored state changes.
       /// </summary>
       public void ClickPersion()
        {
            Debug.Log("这里点击了什么");
            anim.SetTrigger("click");
        }

       /// <summary>
       /// anim1 is a separate Animator from the inherited anim. Each case fires a per-button
       /// trigger on anim1, then, if bgm1 is non-empty, records it, starts it and calls Replay,
       /// which also restarts the main animation. Example: ONE_Button with "x" fires "SwitchAni"
       /// and "oneButton", sets currentmusic to "x", then plays and replays "x". An empty bgm1
       /// changes only anim1 and leaves currentmusic as it was.
       /// </summary>
       public void SecondMean(SecondMean_EVENT_TYPE name,string bgm1,Animator anim1)
        {
            Debug.Log("fghhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhhh");
            // Enum values with no case here fall through the switch and do nothing.
            switch (name)
            {
                case SecondMean_EVENT_TYPE.ZERO_Button:
                    Debug.Log("ZERO-------------------------------zero");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("zeroButton");
                    Debug.Log(prefix+"oooooooooooooo"+bgm1);
                    // Only the empty string skips the audio work; a null bgm1 passes this check.
                    if (bgm1 != "")
                    {
                        Debug.Log("11");
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                case SecondMean_EVENT_TYPE.ONE_Button:
                    Debug.Log("oneo-------------------------------one");
                    Debug.Log(rootTrans.gameObject.name);
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("oneButton");
                    Debug.Log(prefix+"111111111111111111111"+bgm1);
                    if (bgm1 != "")
                    {
                        Debug.Log("2yyyy2");
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                case SecondMean_EVENT_TYPE.TWO_Button:
                    Debug.Log("two-------------------------------two");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("twoButton");
                    Debug.Log(rootTrans.gameObject.name);
                    if (bgm1 != "")
                    {
                        Debug.Log("33");
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                case SecondMean_EVENT_TYPE.THREE_Button:
                    Debug.Log("three-------------------------------three");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("threeButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                case SecondMean_EVENT_TYPE.FOUR_Button:
                    Debug.Log("four-------------------------------four");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("fourButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                case SecondMean_EVENT_TYPE.FIVE_Button:
                    Debug.Log("five-------------------------------five");
                    anim1.SetTrigger("SwitchAni");
                    anim1.SetTrigger("fiveButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                // SIX through EIGHT fire only their button trigger, without the "SwitchAni" that
                // ZERO through FIVE fire first.
                case SecondMean_EVENT_TYPE.SIX_Button:
                    Debug.Log("six-------------------------------six");
                    anim1.SetTrigger("sixButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        currentmusic = bgm1;
                       AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                case SecondMean_EVENT_TYPE.SEVEN_Button:
                    Debug.Log("seven-------------------------------seven");
                    anim1.SetTrigger("sevenButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
                case SecondMean_EVENT_TYPE.EIGHT_Button:
                    Debug.Log("eight-------------------------------eight");
                    anim1.SetTrigger("eightButton");
                    Debug.Log("hhhhjjjjjjjjjjjjjjjjjjjjjjjjjjjjjjj");
                    if (bgm1 != "")
                    {
                        currentmusic = bgm1;
                        AudioSystem.Instance.PlaySfx(prefix, bgm1, true);
                        Replay(bgm1);
                    }
                    break;
            }
        }
    }
}
