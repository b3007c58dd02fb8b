// Stands in for XNA 3.1 (Microsoft.Xna.Framework.Content); no part of the game. Assets are plain
// placeholder files under the root directory next to the program, not .xnb files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ContentManager
    {
        private string rootDirectory;
        private Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            if (rootDirectory == null)
                throw new ArgumentNullException("rootDirectory");
            this.rootDirectory = rootDirectory;
        }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set { rootDirectory = value; }
        }

        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
                throw new ArgumentNullException("assetName");
            object asset;
            if (loadedAssets.TryGetValue(assetName, out asset))
            {
                if (!(asset is T))
                    throw new ContentLoadException("Error loading \"" + assetName + "\". The asset was loaded before as " + asset.GetType().Name + ", not " + typeof(T).Name + ".");
                return (T)asset;
            }
            asset = ReadAsset(assetName, typeof(T));
            loadedAssets.Add(assetName, asset);
            return (T)asset;
        }

        /// <summary>
        /// This stub picks a plain file by an extension chosen from the requested type and reads it
        /// itself, unlike XNA, which reads a compiled .xnb file through the type's content reader.
        /// </summary>
        private object ReadAsset(string assetName, Type type)
        {
            string extension;
            if (type == typeof(Texture2D))
                extension = ".png";
            else if (type == typeof(SpriteFont))
                extension = ".spritefont";
            else if (type == typeof(SoundEffect) || type == typeof(Song))
                extension = ".wav";
            else if (type == typeof(Video))
                extension = ".wmv";
            else if (type == typeof(global::CustomAvatarAnimation.CustomAvatarAnimationData))
                extension = ".xml";
            else
                throw new ContentLoadException("Error loading \"" + assetName + "\". No reader for type " + type.Name + ".");

            string path = Path.Combine(AppContext.BaseDirectory, rootDirectory, assetName.Replace('\\', '/') + extension);
            if (!File.Exists(path))
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
            try
            {
                if (type == typeof(Texture2D))
                {
                    Texture2D texture = Texture2D.FromPng(File.ReadAllBytes(path));
                    texture.Name = assetName;
                    return texture;
                }
                if (type == typeof(SpriteFont))
                    return ReadFont(path);
                // Only the WAV's length is kept and no sound data is loaded, unlike XNA, whose
                // SoundEffect holds the audio.
                if (type == typeof(SoundEffect))
                    return new SoundEffect(ReadWaveDuration(File.ReadAllBytes(path)));
                if (type == typeof(Song))
                    return new Song(ReadWaveDuration(File.ReadAllBytes(path)));
                // The video file is only checked to exist, and nothing in it is read.
                if (type == typeof(Video))
                    return new Video();
                return global::CustomAvatarAnimation.CustomAvatarAnimationData.Read(path);
            }
            catch (ContentLoadException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". " + e.Message, e);
            }
        }

        /// <summary>
        /// Only Size and an optional Spacing are read from the font description, and no glyphs are
        /// built, unlike XNA's SpriteFont, which holds rendered glyphs.
        /// </summary>
        private static SpriteFont ReadFont(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            float size = float.Parse(document.SelectSingleNode("//Size").InnerText, CultureInfo.InvariantCulture);
            XmlNode spacingNode = document.SelectSingleNode("//Spacing");
            float spacing = spacingNode == null ? 0f : float.Parse(spacingNode.InnerText, CultureInfo.InvariantCulture);
            return new SpriteFont(size, spacing);
        }

        /// <summary>Reads a WAV's length from its fmt chunk's byte rate and its data chunk's size.</summary>
        private static TimeSpan ReadWaveDuration(byte[] wave)
        {
            if (wave.Length < 12 || ReadTag(wave, 0) != "RIFF" || ReadTag(wave, 8) != "WAVE")
                throw new InvalidOperationException("Not a RIFF WAVE file.");
            int byteRate = 0;
            int dataSize = -1;
            int offset = 12;
            while (offset + 8 <= wave.Length)
            {
                string tag = ReadTag(wave, offset);
                int size = BitConverter.ToInt32(wave, offset + 4);
                if (tag == "fmt ")
                    byteRate = BitConverter.ToInt32(wave, offset + 16);
                else if (tag == "data")
                    dataSize = size;
                offset += 8 + size + (size & 1);
            }
            if (byteRate <= 0 || dataSize < 0)
                throw new InvalidOperationException("The WAVE file has no fmt or data chunk.");
            return TimeSpan.FromTicks((long)dataSize * TimeSpan.TicksPerSecond / byteRate);
        }

        private static string ReadTag(byte[] bytes, int offset)
        {
            return System.Text.Encoding.ASCII.GetString(bytes, offset, 4);
        }

        public virtual void Unload()
        {
            foreach (object asset in loadedAssets.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            loadedAssets.Clear();
        }
    }
}
