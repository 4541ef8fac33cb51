// Stand-in for UniRx.Unit (plug-in UniRx): the one-value type of streams that only signal.
using System;

namespace UniRx
{
	[Serializable]
	public struct Unit : IEquatable<Unit>
	{
		public static readonly Unit Default = new Unit();

		public bool Equals(Unit other) { return true; }
		public override bool Equals(object obj) { return obj is Unit; }
		public override int GetHashCode() { return 0; }
		public override string ToString() { return "()"; }
	}
}
