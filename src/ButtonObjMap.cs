/*
 * Inspector data linking a button to its aim object, type and message names.
 */
using UnityEngine;

public class ButtonObjMap : MonoBehaviour {

    public GameObject aimObject;
    public BUTTON_TYPE button_type;
    public SecondMean_EVENT_TYPE secondmean_event_type;
    public string secondPageMusic;
    public string bgm;

}
