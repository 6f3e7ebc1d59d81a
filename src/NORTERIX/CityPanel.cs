/*
 * The info panel of a city or food button: title, text, the spoken audio on the "Systemplayer"
 * AudioSource with a play toggle (its PlayerListener moves the seek bar and calls back FinishAudio
 * and StopDrag) and the picture's thumbnail, whose download url is the picture on the content server.
 */
using UnityEngine;
using UnityEngine.UI;

namespace NORTERIX
{
    public class CityPanel : BasePanel
    {
        private Text titleText;
        private Text infoText;
        private Toggle playToggle;
        private ThumbnailPanel thumbnail;
        private string audioName;

        public CityPanel(PanelType t, Transform trans) : base(t, trans)
        {
            titleText = trans.Find("Title").GetComponent<Text>();
            infoText = trans.Find("Info").GetComponent<Text>();
            playToggle = trans.Find("Play").GetComponent<Toggle>();
            playToggle.onValueChanged.AddListener((v) =>
            {
                AudioSystem.Instance.PlayIntroduceSfx(audioName, v);
            });
            thumbnail = new ThumbnailPanel(t, trans.Find("Thumbnail"));
        }

        public void SetData(string title, string info, string audio, string image)
        {
            titleText.text = title;
            infoText.text = info;
            audioName = audio;
            AudioSystem.Instance.PlayIntroduceSfx(audioName, true);
            playToggle.isOn = true;
            thumbnail.SetData(image, ResourceSystem.Instance.url + image + ".jpg");
        }

        //音频播放结束
        public void FinishAudio()
        {
            playToggle.isOn = false;
        }

        //拖动进度条结束
        public void StopDrag(bool play)
        {
            playToggle.isOn = play;
        }
    }
}
