using System;
using CatQuest.Data.Global;

namespace CatQuest.Data.Json
{
	/// <summary>
	/// Message lines in localized form, as published with a MessageEvent.
	/// </summary>
	[Serializable]
	public class MMessageBlock {
		public LocalizedString[] lines;
	}
}
