// Stand-in for the Unity engine, not the engine: WWW, asset bundles, their assets and the two UI
// components, with only the members that src/, the example and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Reads the file at url, with or without "file://" in front, as it is made.
    /// </summary>
    public class WWW : IDisposable
    {
        readonly byte[] bytes;

        AssetBundle bundle;

        public WWW(string url)
        {
            try
            {
                bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring("file://".Length) : url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone => true;

        public string error { get; }

        public AssetBundle assetBundle => bundle ??= AssetBundle.FromBytes(bytes);

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A bundle here is a zip archive whose entry names are the asset paths, such as
    /// "Assets/extres/images/mlogos.png".
    /// </summary>
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Null where the bytes are not a zip archive.
        /// </summary>
        internal static AssetBundle FromBytes(byte[] bytes)
        {
            try
            {
                using var zip = new ZipArchive(new MemoryStream(bytes));
                var bundle = new AssetBundle();
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using var data = new MemoryStream();
                    using (Stream stream = entry.Open())
                    {
                        stream.CopyTo(data);
                    }

                    bundle.assets[entry.FullName] = data.ToArray();
                }

                return bundle;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        public string[] GetAllAssetNames()
        {
            return assets.Keys.ToArray();
        }

        /// <summary>
        /// Names are compared ignoring case. A .png or .jpg entry comes back as a Sprite, any other
        /// as a TextAsset; null where there is none.
        /// </summary>
        public Object LoadAsset(string name)
        {
            if (!assets.TryGetValue(name, out byte[] data))
            {
                return null;
            }

            string assetName = Path.GetFileNameWithoutExtension(name);
            string extension = Path.GetExtension(name).ToLowerInvariant();
            if (extension == ".png" || extension == ".jpg")
            {
                return new Sprite { name = assetName };
            }

            return new TextAsset { name = assetName, text = Encoding.UTF8.GetString(data) };
        }
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }
}
