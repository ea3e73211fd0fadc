/*
 * Lazily finds or creates one scene component of type T and caches it in a static field, one per
 * T, under a lock. Destroying the component clears the cache, so the next Instance access searches
 * the scene or creates one again.
 */
using UnityEngine;

public class CB_DestroyableSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	private static object _lock = new object();

	public static T Instance
	{
		get
		{
			lock (_lock)
			{
				if (_instance == null)
				{
					_instance = (T)FindObjectOfType(typeof(T));

					//Out of the test due to perf
					if (FindObjectsOfType(typeof(T)).Length > 1)
					{
						Debug.LogError("[DestroyableSingleton] Something went really wrong  " +
							" - there should never be more than 1 singleton!" +
							" Reopening the scene might fix it.");
						// With duplicates present, the first one found is still cached and
						// returned; nothing is created or removed.
						return _instance;
					}

					if (_instance == null)
					{
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(singleton) " + typeof(T).ToString();

						Debug.Log("[DestroyableSingleton] An instance of " + typeof(T) + " is needed in the scene, so '" + singleton +
							"' was created.");
					}
					else
					{
						Debug.Log("[DestroyableSingleton] Using instance already created: " + _instance.gameObject.name);
					}
				}

				return _instance;
			}
		}
	}
	public void OnDestroy()
	{
		_instance = null;
	}
}
