/*
 * Image type values: NONE is -1, IMAGE is 0 and BG follows at 1.
 */
using UnityEngine;
using Util;

namespace Util {
	public enum EIMAGE_TYPE {
		EIMAGE_NONE				= -1,
		EIMAGE_IMAGE			= 0,
		EIMAGE_BG,
	}
}
