using UnityEngine;
using System.Collections.Generic;

namespace Moon.Core
{
	/// <summary>
	/// Named flags that live as long as the program; an unknown name reads false.
	/// </summary>
	public class PersistentData : Singleton<PersistentData>
	{
		private Dictionary<string, bool> flags = new Dictionary<string, bool> ();

		public bool GetBool (string name)
		{
			bool value;
			flags.TryGetValue (name, out value);
			return value;
		}

		public void SetBool (string name, bool value)
		{
			flags [name] = value;
		}
	}
}
