/*
 * Holds one translated text, set once when made.
 */
namespace Translation {
	public class Translation {
		public string Text { get; private set; }

		public Translation(string text){
			Text = text;
		}
	}
}
