using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace NORTERIX
{
    public static class Tools
    {
        /// <summary>
        /// Returns a folder name for the four listed player platforms and null for anything else,
        /// including the editor.
        /// </summary>
        public static string GetPlatformFolder()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    return null;
            }
        }

        /// <summary>
        /// In the editor or a Windows player, reading and writing both use AssetBundles/Windows
        /// under the working directory. On other platforms they use persistentDataPath. The result
        /// always ends with a slash.
        /// </summary>
        public static string GetExternalPath(bool write = false, bool streamRead = false)
        {
            string path = "";
            bool localWindows = Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer;
            string localBundles = Environment.CurrentDirectory.Replace("\\", "/") + "/AssetBundles/Windows";
            if (write)
            {
                path = localWindows ? localBundles : Application.persistentDataPath;
            }
            else if (localWindows)
            {
                path = streamRead ? "file:///" + localBundles : localBundles;
            }
            else
            {
                path = streamRead ? "file:///" + Application.persistentDataPath : Application.persistentDataPath;
            }
            return path + "/";
        }

        public static string GetInnerPath(bool streamRead = false)
        {
            string path = "";
            if (Application.isEditor)
            {
                if (streamRead)
                    path = "file://" + Environment.CurrentDirectory.Replace("\\", "/") + "/AssetBundles/";
                else
                    path = Application.streamingAssetsPath + "/AssetBundles/";
            }
            else if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                if (streamRead)
                    path = "file://" + Application.streamingAssetsPath + "/AssetBundles/";
                else
                    path = Application.streamingAssetsPath + "/AssetBundles/";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                if (streamRead)
                    path = Application.streamingAssetsPath + "/AssetBundles/";
                else
                    path = Application.dataPath + "!assets/AssetBundles/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (streamRead)
                    path = "file://" + Application.streamingAssetsPath + "/AssetBundles/";
                else
                    path = Application.dataPath + "/Raw/AssetBundles/";
            }
            return path;
        }

        /// <summary>
        /// Throws FormatException if the input is not valid Base64.
        /// </summary>
        public static string Base64Decode(string message)
        {
            byte[] bytes = Convert.FromBase64String(message);
            return Encoding.GetEncoding("utf-8").GetString(bytes);
        }

        /// <summary>
        /// Throws KeyNotFoundException if either key is missing.
        /// </summary>
        public static string GetTextValue(Dictionary<string, Dictionary<string, string>> dic, string key, string subKey)
        {
            return dic[key][subKey];
        }
    }
}
