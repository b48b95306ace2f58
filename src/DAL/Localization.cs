/*
 * Returns the given id wrapped in a fixed label, untranslated.
 */
namespace DAL {
	public class Localization {
		public static string Get(string sid) {
			return "Localization.Get ["+sid+"]";
		}
	}
}
