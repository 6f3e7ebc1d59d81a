/*
 * Loads a fixed list of asset bundles from the inner path and prints every asset name each one
 * contains. The first three bundles also print their full path and whether the file exists, which
 * reveals a missing file before loading fails. The same locals are reused for each bundle.
 */
using UnityEngine;
using NORTERIX;
using System.IO;

namespace NORTERIX
{
    public class test : MonoBehaviour
    {
        void Start()
        {
            #region 音频公共包
            // Each path is the inner path from Tools.GetInnerPath(false) plus the bundle file
            // name.
            string str = Tools.GetInnerPath(false) + "common_audio.assetbundle";
            print(str);
            print(File.Exists(str));
            // AssetBundle.LoadFromFile returns null if the file is missing or unreadable. The
            // following GetAllAssetNames call would then throw and end Start, skipping all later
            // bundles.
            AssetBundle bundle = AssetBundle.LoadFromFile(str);
            string[] name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }

            // Reassigning bundle does not release the previous one, so all bundles stay loaded for
            // the rest of the run.
            str = Tools.GetInnerPath(false) + "common_audiosource.assetbundle";
            print(str);
            print(File.Exists(str));
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }
            #endregion
            #region 音频
            str = Tools.GetInnerPath(false) + "wulumuqi_audio.assetbundle";
            print(str);
            print(File.Exists(str));
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }
            // From here on, the path and File.Exists results are not printed, so a missing file
            // only shows up as the load failure.
            str = Tools.GetInnerPath(false) + "wulumuqi_audiosource.assetbundle";
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }
            #endregion

            str = Tools.GetInnerPath(false) + "wulumuqi_buttonconfig.assetbundle";
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }
            str = Tools.GetInnerPath(false) + "wulumuqi_city.assetbundle";
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }

            str = Tools.GetInnerPath(false) + "wulumuqi_food.assetbundle";
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }


            str = Tools.GetInnerPath(false) + "wulumuqi_image.assetbundle";
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }

            // This is the last bundle in the list. The order of the loads here is the order the
            // output appears in the log.
            str = Tools.GetInnerPath(false) + "wulumuqi_wulumuqi.assetbundle";
            bundle = AssetBundle.LoadFromFile(str);
            name = bundle.GetAllAssetNames();
            for (int i = 0; i < name.Length; i++)
            {
                print("-----cc------:" + name[i]);
            }
        }

    }
}
