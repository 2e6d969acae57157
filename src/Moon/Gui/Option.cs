using UnityEngine;

namespace Moon.Gui
{
	/// <summary>
	/// A control that offers a choice; OptionButton acts on the option it gives.
	/// </summary>
	public abstract class Option : MonoBehaviour
	{
		public abstract int GetOption ();
	}
}
