// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (engine): an old field name kept for data migration.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public string oldName { get; private set; }
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
	}
}
