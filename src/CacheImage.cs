/*
 * Loads a texture for an id and hands it to the callback given to Cache. A file saved earlier
 * under persistentDataPath/ImageCache is decoded at once. Otherwise a coroutine on the owner
 * downloads the image, writes it to that file, then decodes it. A failed download is logged and
 * the callback is not called.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Image loader with a file cache: the file saved for an id under persistentDataPath, else fetched
/// with WWW and saved.
/// </summary>
public class CacheImage {
	private MonoBehaviour _owner;
	private Action<Texture2D> _onLoaded;

	public static CacheImage Cache(MonoBehaviour owner, Action<Texture2D> onLoaded) {
		CacheImage c = new CacheImage();
		c._owner = owner;
		c._onLoaded = onLoaded;
		return c;
	}

	public void DownLoad(string url, string id) {
		string path = cachePath(id);
		if (File.Exists(path)) {
			Texture2D t = new Texture2D(2, 2);
			t.LoadImage(File.ReadAllBytes(path));
			_onLoaded(t);
			return;
		}
		_owner.StartCoroutine(fetch(url, path));
	}

	private IEnumerator fetch(string url, string path) {
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.Log("CacheImage: " + url + " " + www.error);
			yield break;
		}
		byte[] bytes = www.bytes;
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, bytes);
		Texture2D t = new Texture2D(2, 2);
		t.LoadImage(bytes);
		_onLoaded(t);
	}

	private static string cachePath(string id) {
		return Path.Combine(Application.persistentDataPath, "ImageCache", "img_" + id);
	}
}
