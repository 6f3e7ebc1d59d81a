/*
 * Turns the JSON metadata attached to a cloud recognition result into placement values and bundle
 * names. Everything is read in the constructor, which also stores two values in PlayerPrefs. Mode
 * "Two" adds a second set of person fields, read from persondirectly and PositionTuoKa.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Vuforia;
namespace NORTERIX
{
    public class CloudMetaData
    {
        /// <summary>
        /// Bundle names with the prefix applied, kept in the order the metadata gives them.
        /// </summary>
        public List<string> assetbundleDic = new List<string>();
        public double size;
        public Vector3 scaleValue;
        public Vector3 posValue;
        public Vector3 rotationValue;
        public Vector3 personBasePosition;
        public Vector3 personBaseRotation;
        public Vector3 personTuoPosition;
        public Vector3 personTuoRotation;
        public string directlyType;
        public string MusicAnimatorName;
        public float wait;
        public string sayWay;
        public string animNum;
        public string prefix;
        public string mode;
        public string filename;

        public CloudMetaData(TargetFinder.TargetSearchResult data)
        {
            JsonData temData = JsonMapper.ToObject(data.MetaData);
            // The JSON must contain every key read below. This constructor has no fallback for a
            // missing key.
            filename = Tools.Base64Decode(temData["FileName"].ToString());
            prefix = temData["Prefix"].ToString();
            // Records the decoded file name for each prefix under the key Project_ plus prefix. A
            // later result with the same prefix overwrites it.
            PlayerPrefs.SetString("Project_" + prefix, filename);
            mode = temData["Mode"].ToString();
            if (mode == "Two")
            {
                // persondirectly is read by position: 0 is the type, 1 the Base64 animator name, 2
                // wait, 3 sayWay and 4 animNum. It needs at least five entries.
                directlyType = temData["persondirectly"][0].ToString();
                MusicAnimatorName = Tools.Base64Decode(temData["persondirectly"][1].ToString());
                sayWay = temData["persondirectly"][3].ToString();
                animNum = temData["persondirectly"][4].ToString();
                wait = float.Parse(temData["persondirectly"][2].ToString());
                Debug.Log(directlyType + "     " + MusicAnimatorName + "      " + wait);
            }
            size = double.Parse(temData["SizeAndroid"].ToString());
            // The Android size is saved with the decoded file name itself as the key, narrowed
            // from double to float.
            PlayerPrefs.SetFloat(filename, (float)size);
            for (int i = 0; i < temData["AssetbundleDic"].Count; i++)
            {
                string name = temData["AssetbundleDic"][i].ToString();
                // Each entry gets the prefix, e.g. prefix "p" and entry "city" give "p_city".
                assetbundleDic.Add(prefix+"_"+name);
            }
            // Position holds three x/y/z objects. Index 0 is scale, index 1 is rotation and index
            // 2 is position, so the reads below are not in index order.
            scaleValue = new Vector3(
                float.Parse(temData["Position"][0]["x"].ToString()),
                 float.Parse(temData["Position"][0]["y"].ToString()),
                  float.Parse(temData["Position"][0]["z"].ToString())
                );
            posValue = new Vector3(
                float.Parse(temData["Position"][2]["x"].ToString()),
                float.Parse(temData["Position"][2]["y"].ToString()),
                float.Parse(temData["Position"][2]["z"].ToString())
                );
            rotationValue = new Vector3(
                float.Parse(temData["Position"][1]["x"].ToString()),
                float.Parse(temData["Position"][1]["y"].ToString()),
                float.Parse(temData["Position"][1]["z"].ToString())
                );
            if (mode == "Two")
            {
                Debug.Log("qqqqqqqqqqqqqqqqqqqqwwwwwwwwwwww");
                // PositionTuoKa holds four x/y/z objects. Entries 0 and 1 are the base position
                // and rotation; entries 2 and 3 are the personTuo position and rotation.
                personBasePosition = new Vector3(
               float.Parse(temData["PositionTuoKa"][0]["x"].ToString()),
               float.Parse(temData["PositionTuoKa"][0]["y"].ToString()),
               float.Parse(temData["PositionTuoKa"][0]["z"].ToString())
               );
                personBaseRotation = new Vector3(
                   float.Parse(temData["PositionTuoKa"][1]["x"].ToString()),
                   float.Parse(temData["PositionTuoKa"][1]["y"].ToString()),
                   float.Parse(temData["PositionTuoKa"][1]["z"].ToString())
                   );
                personTuoPosition = new Vector3(
                    float.Parse(temData["PositionTuoKa"][2]["x"].ToString()),
                    float.Parse(temData["PositionTuoKa"][2]["y"].ToString()),
                    float.Parse(temData["PositionTuoKa"][2]["z"].ToString())
                    );
                personTuoRotation = new Vector3(
                    float.Parse(temData["PositionTuoKa"][3]["x"].ToString()),
                    float.Parse(temData["PositionTuoKa"][3]["y"].ToString()),
                    float.Parse(temData["PositionTuoKa"][3]["z"].ToString())
                    );
                Debug.Log(personBasePosition + "     " + personBaseRotation + "     " + personTuoPosition + "     " + personTuoRotation + "     ");
            }
        }
    }
}
