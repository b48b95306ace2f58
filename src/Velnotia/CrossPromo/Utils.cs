/*
 * Finds and reads the cross-promo files in Application.persistentDataPath: the cached descriptor
 * JSON and the icon images named by the descriptor. GetPromoSprite turns an icon file into a
 * standalone sprite through LoadPNG and SpriteFromTex2d, giving null while the file is missing.
 * GetImagePath(name) keeps names inside that folder, and HexStrToColor parses hex colors.
 */
using System;
using System.IO;
using System.Globalization;
using UnityEngine;

namespace Velnotia.CrossPromo
{
    public class Utils {

        public const string MORE_APPS_FILENAME = "adsFull.json";

        public static string GetSettingsFilePath()
        {
            return Path.Combine(Application.persistentDataPath, MORE_APPS_FILENAME);
        }

        public static bool ConfigFileExists()
        {
            return File.Exists(GetSettingsFilePath());
        }

        public static Texture2D LoadPNG(string filePath)
        {

            Texture2D tex = null;
            // Returns null when the file does not exist.
            if (File.Exists(filePath))
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                tex = new Texture2D(2, 2);
                tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
            }
            return tex;
        }

        public static Sprite SpriteFromTex2d(Texture2D tex)
        {
            Texture2D mainTexture = tex;

            // Copies the pixels into a new texture without mipmaps, then makes a sprite over all
            // of it with a centred pivot and 40 pixels per unit.
            Texture2D targetTexture = new Texture2D(mainTexture.width, mainTexture.height, mainTexture.format, false);
            Color[] pixels = mainTexture.GetPixels(0, 0, mainTexture.width, mainTexture.height);
            targetTexture.SetPixels(pixels);
            targetTexture.Apply();
            Sprite sprite = Sprite.Create(targetTexture, new Rect(0, 0, targetTexture.width, targetTexture.height), new Vector2(0.5f, 0.5f), 40);
            return sprite;
        }

        /// <summary>
        /// Returns null while the image file is missing, as LoadPNG does.
        /// </summary>
        public static Sprite GetSprite(string path)
        {
            Texture2D tex = LoadPNG(path);
            if (tex == null)
            {
                return null;
            }
            // The sprite keeps its own copy, so the loaded texture is freed.
            Sprite sprite = SpriteFromTex2d(tex);
            UnityEngine.Object.Destroy(tex);
            return sprite;
        }

        public static Sprite GetPromoSprite()
        {
            return GetSprite(Utils.GetImagePath());
        }
        public static Sprite GetPromoSprite(string name)
        {
            return GetSprite(Utils.GetImagePath(name));
        }

        public static string GetImagePath()
        {
            return Path.Combine(Application.persistentDataPath, "Velnotia_Cross_Promo_Image.png");
        }

        public static string GetImagePath(string name)
        {
            string basePath = Application.persistentDataPath;
            // Path.Combine returns a rooted name unchanged, so absolute names are checked too.
            string path = Path.Combine(basePath, name);
            // The trailing separator makes a sibling folder whose name starts with the base name
            // fail the prefix test; an empty base path means the current folder.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // Example: "a.png" resolves inside the folder and is returned as combined, while
            // "../a.png" resolves to the parent folder and throws.
            if (!full.StartsWith(baseFull, StringComparison.Ordinal))
            {
                throw new ArgumentException("Image name must refer to a file inside the data folder: " + name);
            }
            return path;
		}

        public static Color HexStrToColor(string hex)
        {
            // Both prefixes are removed wherever they occur; RR, GG and BB are then read, and AA
            // too when exactly 8 digits remain. Fewer than 6 characters make Substring throw.
            hex = hex.Replace ("0x", string.Empty);
            hex = hex.Replace("#", string.Empty);
            byte a = 255;//255 is 100% alpha. 
            byte r = byte.Parse (hex.Substring (0,2), NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);

            if (hex.Length == 8)
            {
                a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
            }
            // Example: "#FF8000" gives 255, 128, 0 with alpha 255.
            return new Color32 (r,g,b,a);
        }
    }
}
