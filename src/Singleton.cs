/*
 * Returns the scene object of type T, cached after the first successful find, and logs and returns
 * null when there is none.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour 
{
	protected static T instance;

	public static T GetInstance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (T)) as T;
				if (instance == null)
				{                    
					Debug.Log("Nothing" + typeof(T).ToString());
					return null;
				}
			}
			
			return instance;
		}
	}
}
