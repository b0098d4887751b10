using UnityEngine;
using TapjoyUnity.Internal;

namespace TapjoyUnity.Internal {
	public sealed class TapjoyUnityInit : MonoBehaviour {

		/// <summary>
		/// Awake runs before any Start, so the binding is installed early.
		/// </summary>
		void Awake()
		{
			// For Android - set the initialization callback, if supported
			// Added due to users experiencing startup receiver 
			// being unregistered before it can be set.
			ApiBindingAndroid.Install();
		}
	}
}
