// Stand-in for Android.OS, Android.Util and Android.Runtime (not the real platform): a Handler
// on the device's one main looper, and the few other types that the app names.
using System;

namespace Android.OS {
	public class Bundle {
	}

	public class Handler {
		public bool PostDelayed(Action action, long delayMillis) {
			StandIn.Device.Current.Post(action, delayMillis);
			return true;
		}

		public void RemoveCallbacks(Action action) {
			StandIn.Device.Current.Unpost(action);
		}
	}
}

namespace Android.Util {
	public interface IAttributeSet {
	}

	public class DisplayMetrics {
		public float Density { get { return 1.5f; } }
	}
}

namespace Android.Runtime {
	public static class ResourceIdManager {
		public static void UpdateIdValues() {
		}
	}
}
