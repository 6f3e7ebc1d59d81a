/*
 * Declares an empty MonoBehaviour named ButtonTrigger with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using LitJson;
using NORTERIX;
using UnityEngine.Events;

public class ButtonTrigger : MonoBehaviour {
}
