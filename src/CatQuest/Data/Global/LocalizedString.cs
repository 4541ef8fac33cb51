using System;

namespace CatQuest.Data.Global
{
	/// <summary>
	/// A string already turned into the current language; ToString gives the text.
	/// </summary>
	[Serializable]
	public class LocalizedString {
		public string text;

		public LocalizedString(string text) {
			this.text = text;
		}

		public override string ToString() {
			return text;
		}
	}
}
