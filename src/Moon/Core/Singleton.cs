/*
 * Gives each MonoBehaviour subclass T one instance, kept in a static field that Instance fills on
 * first use: it adopts the one T in the scene, or creates a new one that persists across scene
 * loads.
 */
using UnityEngine;

namespace Moon.Core
{
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{

	private static T _mInstance;
	
	public static T Instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if (!_mInstance)
			{
				T[] objs = FindObjectsOfType (typeof (T)) as T[];
				if (objs.Length > 0)
				{
					if (objs.Length == 1)
					{
						_mInstance = objs[0];
						_mInstance.gameObject.name = typeof (T).Name;
						return _mInstance;
					}
					// When several T exist, all of them are destroyed and the code falls through
					// to create a fresh one below.
					Debug.LogError ("You have more than one " + typeof (T).Name + " in the scene. You only need 1, it's a singleton!");
					foreach (T obj in objs)
						Destroy (obj.gameObject);
				}
	
				// Not found, so let's create it
				var singleton = new GameObject (typeof (T).Name, typeof (T));
				_mInstance = singleton.GetComponent<T> ();
				DontDestroyOnLoad (singleton);
			}
			return _mInstance;
		}
	
		set
		{
			_mInstance = value;
		}
	}
}
}
