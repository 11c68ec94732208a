using System.Collections.Generic;
using UnityEngine;

// Use a pre loader to boot the game: the prefab is instantiated only once per key and kept between levels.
public class BootLoader : MonoBehaviour {
	public Object prefab;
	public string key;

	/// <summary>
	/// Static, so the registry survives scene loads and a second BootLoader with the same key
	/// instantiates nothing.
	/// </summary>
	static Dictionary<string, Object> instances = new Dictionary<string, Object>();

	void Awake() {
		Object instance = null;
		if (!instances.ContainsKey(key)) {
			instance = Object.Instantiate(prefab);
			DontDestroyOnLoad(instance);
			instances[key] = instance;
		}
		// The loader object itself is always removed, whether or not it created the prefab.
		DestroyImmediate(this.gameObject);
	}
}
