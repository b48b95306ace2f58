// Stand-in for Stan's Assets' AndroidCamera/IOSCamera gallery saving, SA.Common.Pattern.Singleton and the UM_ save result (images are written under persistentDataPath).
using System;
using System.IO;
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T mInstance;
		// Created on first use and kept across scenes.
		public static T Instance {
			get {
				if (mInstance == null) {
					mInstance = UnityEngine.Object.FindObjectOfType<T>();
					if (mInstance == null) mInstance = new GameObject(typeof(T).Name).AddComponent<T>();
					UnityEngine.Object.DontDestroyOnLoad(mInstance.gameObject);
				}
				return mInstance;
			}
		}
	}
}

public class GallerySaveResult
{
	public string imagePath { get; private set; }
	public bool IsSucceeded { get; private set; }
	public GallerySaveResult(string imagePath, bool isSucceeded) { this.imagePath = imagePath; IsSucceeded = isSucceeded; }
}

public class UM_ImageSaveResult
{
	public string imagePath { get; private set; }
	public bool IsSucceeded { get; private set; }
	public UM_ImageSaveResult(string imagePath, bool isSucceeded) { this.imagePath = imagePath; IsSucceeded = isSucceeded; }
}

public class AndroidCamera : SA.Common.Pattern.Singleton<AndroidCamera>
{
	public event Action<GallerySaveResult> OnImageSaved;
	public string LastSavedPath;

	public void SaveImageToGallery(Texture2D image, string name) {
		LastSavedPath = CameraRollFile.Write(image, name);
		OnImageSaved?.Invoke(new GallerySaveResult(LastSavedPath, LastSavedPath != null));
	}
}

public class IOSCamera : SA.Common.Pattern.Singleton<IOSCamera>
{
	public string LastSavedPath;

	/// <summary>
	/// This stub writes a PNG file named with the fixed prefix CameraRoll, whatever the texture,
	/// instead of adding the image to the device's camera roll.
	/// </summary>
	public void SaveTextureToCameraRoll(Texture2D texture) {
		LastSavedPath = CameraRollFile.Write(texture, "CameraRoll");
	}
}

static class CameraRollFile
{
	// Writes the image to persistentDataPath/Gallery/<name>_<n>.png; null when there is no image.
	public static string Write(Texture2D image, string name) {
		if (image == null) return null;
		string dir = Path.Combine(Application.persistentDataPath, "Gallery");
		Directory.CreateDirectory(dir);
		string path = Path.Combine(dir, name + "_" + Directory.GetFiles(dir).Length + ".png");
		File.WriteAllBytes(path, image.EncodeToPNG());
		return path;
	}
}
