/*
 * Names the two mode-system states: Navigation = 0 and Character = 1.
 */
using LitJson;

using UnityEngine;
using UnityEngine.UI;

using Vuforia;
using tw.com.taldaren;

namespace NORTERIX{
	public enum ModeSystemType{
		Navigation, Character
	}
}
