// シーンに 1 つだけの MonoBehaviour。Instance はシーンにあるものを探し、無ければ作る。
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _Instance;

	public static T Instance
	{
		get
		{
			// Unity's overloaded == treats a destroyed instance as null, so the next access
			// searches the scene again and creates a new object if none is found.
			if (_Instance == null)
			{
				_Instance = (T)FindObjectOfType(typeof(T));
				if (_Instance == null)
				{
					_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return _Instance;
		}
	}
}
