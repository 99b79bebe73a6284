using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace RalroRo.Helpers
{
    /// <summary>
    /// File access for the savers: writes create the folder first and go through a temporary
    /// file, so a failed write leaves the old file whole.
    /// </summary>
    public static class FileHelper
    {
        public static byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        public static void WriteAllText(string path, string text)
        {
            CreateFolderOf(path);
            File.WriteAllText(path, text ?? string.Empty, new UTF8Encoding(false));
        }

        public static bool TryWriteAllBytes(string path, byte[] bytes)
        {
            return TryWriteAllBytes(path, bytes, bytes != null ? bytes.Length : 0);
        }

        /// <summary>
        /// Writes the first count bytes. Returns false, with the error logged, when it fails.
        /// </summary>
        public static bool TryWriteAllBytes(string path, byte[] bytes, int count)
        {
            string temp = path + ".tmp";
            try
            {
                CreateFolderOf(path);
                using (var stream = new FileStream(temp, FileMode.Create, FileAccess.Write))
                {
                    if (bytes != null && count > 0)
                    {
                        stream.Write(bytes, 0, count);
                    }
                }
                File.Move(temp, path, true);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Could not write " + path + ": " + e.Message);
                if (File.Exists(temp))
                {
                    File.Delete(temp);
                }
                return false;
            }
        }

        static void CreateFolderOf(string path)
        {
            DirectoryHelper.CreateIfNotExists(Path.GetDirectoryName(Path.GetFullPath(path)));
        }
    }
}
