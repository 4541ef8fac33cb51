// Stand-in for UnityEngine.ScriptableObject (engine): a data object; CreateInstance fills serialized fields and sends Awake/OnEnable.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serializer.Fill(so);
			Lifecycle.Send(so, "Awake");
			Lifecycle.Send(so, "OnEnable");
			return so;
		}
	}
}
