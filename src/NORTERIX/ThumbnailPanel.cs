/*
 * Shows a thumbnail icon that opens an enlarged picture view with back, share and download
 * buttons. SetData stores the download URL and a file name, then loads the picture from the
 * current system's image bundle into the view. DownloadPicture later uses those stored values.
 */
using UnityEngine;
using UnityEngine.UI;
using NORTERIX;

namespace NORTERIX
{
    public class ThumbnailPanel : BasePanel
    {
        private Button iconBtn;
        private Button ShareBtn;
        private Image ThumbnailImage;
        private GameObject panelObj;
        private Button BackBtn;
        private Button DownloadBtn;

        private string curUrl;
        private string curName;

        public ThumbnailPanel(PanelType t, Transform trans) : base(t, trans)
        {
            iconBtn = trans.Find("Button").GetComponent<Button>();
            panelObj = trans.Find("Panel").gameObject;
            ShareBtn = panelObj.transform.Find("ShareButton").GetComponent<Button>();
            ThumbnailImage = panelObj.transform.Find("Image").GetComponent<Image>();
            BackBtn = panelObj.transform.Find("Back").GetComponent<Button>();
            DownloadBtn = panelObj.transform.Find("Download").GetComponent<Button>();
            // The enlarged view starts hidden. The icon and back buttons only toggle it and never
            // reload the picture.
            trans.Find("Panel").gameObject.SetActive(false);
            iconBtn.onClick.AddListener(() =>
            {

                panelObj.SetActive(true);
            });
            BackBtn.onClick.AddListener(() =>
            {

                panelObj.SetActive(false);
            });
            DownloadBtn.onClick.AddListener(DownloadPicture);
        }

        public void SetData(string image,string url)
        {
            curUrl = url;
            // The file name is the image name plus .jpg, e.g. image "a1" downloads as "a1.jpg".
            // The bundle it loads from is the current system's prefix plus "_image".
            curName = image + ".jpg";
            ResourceSystem.Instance.LoadLocalAssetSync<Texture2D>(SystemManager.Instance.GetCurrentSys().prefix + "_image", image, HandleThumbnailImage);
            // Cleared before re-adding, so repeated SetData calls leave exactly one Share
            // listener.
            ShareBtn.onClick.RemoveAllListeners();
            ShareBtn.onClick.AddListener(Share);
        }

        public void DownloadPicture() {

            // Uses whatever SetData stored last. Before any SetData call, both values are null.
            ResourceSystem.Instance.Download(curName, curUrl, DownloadSuccessful);
        }
        public void DownloadSuccessful(bool b,string s)
        {
            Debug.Log("下载  --- b:" + b+"---s:"+s);
        }
        public void Share()
        { 
        }
        void HandleThumbnailImage(Texture2D texture)
        {
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            ThumbnailImage.sprite = sprite;
        }
    }
}
