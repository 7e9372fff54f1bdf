// Stand-in for Android namespaces (not the real platform) that the app names in a using and
// calls nothing from: one internal placeholder type each.
namespace Android.Locations {
	internal class Placeholder {
	}
}

namespace Android.Sax {
	internal class Placeholder {
	}
}

namespace Android.Telephony {
	internal class Placeholder {
	}
}

namespace Android.Text {
	internal class Placeholder {
	}
}

namespace Android.Text.Util {
	internal class Placeholder {
	}
}
