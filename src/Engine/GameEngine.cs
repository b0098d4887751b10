using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    /// <summary>
    /// The studio engine's shared state and helpers: the input layer that buttons and taps answer
    /// to, waits, rounding, and the player data files (XML) in the data folder.
    /// </summary>
    public class GameEngine
    {
        /// <summary>
        /// The input layer: a button with a layer acts only while this equals it.
        /// </summary>
        public static string CurrentLayer = "Base";

        public static bool IsSFXPaused;

        /// <summary>
        /// Waits in real time, so count-ups and fades also run while the game is paused.
        /// </summary>
        public static IEnumerator Wait(float seconds)
        {
            yield return new WaitForSecondsRealtime(seconds);
        }

        public static float RoundUp(float value, int digits)
        {
            double scale = Math.Pow(10, digits);
            return (float)(Math.Ceiling(value * scale) / scale);
        }

        public static float RoundDown(float value, int digits)
        {
            double scale = Math.Pow(10, digits);
            return (float)(Math.Floor(value * scale) / scale);
        }

        public static bool IsInternetConnection()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static string Serialize(Type type, object data, SerializationType serializationType)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            using (StringWriter writer = new Utf8StringWriter())
            {
                serializer.Serialize(writer, data);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Returns null when the text is not a document of that type.
        /// </summary>
        public static object Deserialize(Type type, string data, SerializationType serializationType)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            try
            {
                using (StringReader reader = new StringReader(data))
                {
                    return serializer.Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        public static bool SavePlayerData(string key, string data)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(PlayerDataPath(key), data);
            return true;
        }

        public static bool LoadPlayerData(string key, ref string data)
        {
            string path = PlayerDataPath(key);
            if (!File.Exists(path))
            {
                return false;
            }
            data = File.ReadAllText(path);
            return true;
        }

        private static string PlayerDataPath(string key)
        {
            return Path.Combine(Application.persistentDataPath, key + ".dat");
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return new UTF8Encoding(false); }
            }
        }
    }

    /// <summary>
    /// Files in the data folder (downloaded pictures and the like).
    /// </summary>
    public static class IO
    {
        public static class File
        {
            public static string DataPath
            {
                get { return Application.persistentDataPath + "/"; }
            }

            public static bool FileExists(string folder, string fileName)
            {
                return global::System.IO.File.Exists(global::System.IO.Path.Combine(folder, fileName));
            }

            public static void WriteFile(string folder, string fileName, byte[] data)
            {
                global::System.IO.Directory.CreateDirectory(folder);
                global::System.IO.File.WriteAllBytes(global::System.IO.Path.Combine(folder, fileName), data);
            }
        }

        public static class Image
        {
            /// <summary>
            /// The picture file at path as a texture (its size read from a PNG header), or null
            /// when there is no such file.
            /// </summary>
            public static Texture2D LoadTextrure(string path)
            {
                if (!global::System.IO.File.Exists(path))
                {
                    return null;
                }
                byte[] data = global::System.IO.File.ReadAllBytes(path);
                Texture2D texture = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G'
                    ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20))
                    : new Texture2D();
                texture.name = global::System.IO.Path.GetFileName(path);
                return texture;
            }

            private static int BigEndian(byte[] data, int at)
            {
                return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
            }
        }
    }
}

namespace CellConnect2.IxlaVel.Gaming.Engine
{
    /// <summary>
    /// The same engine as seen from CellConnect2's files.
    /// </summary>
    public class GameEngine : global::IxlaVel.Gaming.Engine.GameEngine
    {
    }
}

namespace IxlaVel.Gaming.Engine.Advertisement
{
}
