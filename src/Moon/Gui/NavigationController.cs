using UnityEngine;
using System.Collections.Generic;
using Moon.Core;

namespace Moon.Gui
{
	/// <summary>
	/// A stack of scene names: Prepare stacks a name without loading it, Push stacks the loaded
	/// level and loads another, Pop loads the name on top and takes it off.
	/// </summary>
	public class NavigationController : Singleton<NavigationController>
	{
		private Stack<string> scenes = new Stack<string> ();

		public void Prepare (string scene)
		{
			scenes.Push (scene);
		}

		public void Push (string scene)
		{
			scenes.Push (Application.loadedLevelName);
			Application.LoadLevel (scene);
		}

		/// <summary>
		/// Does nothing on an empty stack.
		/// </summary>
		public void Pop ()
		{
			if (scenes.Count > 0) {
				Application.LoadLevel (scenes.Pop ());
			}
		}
	}
}
