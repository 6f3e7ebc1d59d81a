/*
 * Button data set in the Inspector: title, info, audio name and image name.
 */
using UnityEngine;

public class ButtonInfomation : MonoBehaviour {

    public string title;
    public string info;
    public string audioName;
    public string imageName;

}
