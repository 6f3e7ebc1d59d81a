/*
 * Log categories with fixed integer codes, where zero means none.
 */
using UnityEngine;

namespace NORTERIX{
	[SerializeField]
	public enum GameLogType{
		LOG_NONE = 0,
		LOG_CORE = 1,
		LOG_RES = 2,
	}
}
