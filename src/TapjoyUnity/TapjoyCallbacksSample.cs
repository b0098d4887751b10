/*
 * Supplies Tapjoy runtime callbacks and overrides only the user-id lookup, which returns a
 * constant.
 */
using UnityEngine;

namespace TapjoyUnity {
	public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks {

		public override string GetFyberUserId() {
			return "";
		}
	}
}
