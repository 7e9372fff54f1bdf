// Stand-in for Android's Java bridge types (not the real platform): only what the app calls.
namespace Java.Lang {
	public class Object {
	}

	public interface ICharSequence {
	}

	public class String : Object, ICharSequence {
		readonly string value;

		public String(string value) {
			this.value = value;
		}

		public override string ToString() {
			return value;
		}
	}
}

namespace Java.Util {
	// Placeholder: the app names this namespace in a using and calls nothing from it.
	internal class Placeholder {
	}
}
