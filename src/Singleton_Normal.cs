using UnityEngine;

/// <summary>
/// The one T of a kind: made on first use on its own object, kept across scene loads, made again
/// once destroyed.
/// </summary>
public class Singleton_Normal<T> : MonoBehaviour where T : MonoBehaviour {
	private static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}
}
