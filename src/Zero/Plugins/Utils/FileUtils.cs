using System;
using System.IO;
using System.Text;
using UnityEngine;
using Zero.Plugins.Base;

namespace Zero.Plugins.Utils
{
    /// <summary>
    /// File helpers; resRoot is the writable folder that downloaded resources go to.
    /// </summary>
    public static class FileUtils
    {
        public static string resRoot
        {
            get { return Application.persistentDataPath + "/res"; }
        }

        public static bool IsFileExists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// The file's text, or null when it cannot be read.
        /// </summary>
        public static string ReadTxtFromFile(string path)
        {
            try
            {
                return File.ReadAllText(path);
            }
            catch (Exception e)
            {
                BaseLogger.Error("ReadTxtFromFile {0} failed: {1}", path, e.Message);
                return null;
            }
        }

        public static bool CreateTxtFile(string path, string text)
        {
            return CreateBinFile(path, Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        /// <summary>
        /// Writes the bytes over any old file, creating the parent folders first.
        /// </summary>
        public static bool CreateBinFile(string path, byte[] bytes)
        {
            try
            {
                MakeSureDirExists(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
                return true;
            }
            catch (Exception e)
            {
                BaseLogger.Error("CreateBinFile {0} failed: {1}", path, e.Message);
                return false;
            }
        }

        public static void MakeSureDirExists(string dir)
        {
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
    }
}
