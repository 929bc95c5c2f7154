/*
 * Round-trips objects through BinaryFormatter, both in memory and through files. Both read paths
 * install UBinder, which resolves every stored type name against the executing assembly, while the
 * write paths use the formatter's default binding. Failures inside the try blocks are logged
 * through ZLogger and reported by returning null or returning early, not by throwing.
 */
namespace Zero.TelnoLio.Game
{
    using System;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Reflection;
    using System.Runtime.Serialization.Formatters;
    using Zero.TelnoLio.Base;
    using Zero.Plugins.Utils;


    /// <summary>
    /// 序列化工具类
    /// </summary>
    public class SerializerUtils
    {
        /// <summary>  
        /// 二进制反序列化  
        /// </summary>  
        public static object BinaryDerialize(byte[] bytes)
        {
            try
            {
                // A null byte array makes the MemoryStream constructor throw; the catch handles it
                // and the method returns null.
                MemoryStream stream = new MemoryStream(bytes);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new UBinder();

                object obj = bf.Deserialize(stream);
                stream.Close();
                stream.Dispose();
                return obj;
            }
            catch (Exception e)
            {
                ZLogger.Error("-binaryDeserialize() 基于二进制反序列化失败:{0}", new object[] { e.Message });
            }
            // null signals failure. BinarySerialize refuses null input, so data it produced never
            // reads back as null.
            return null;
        }

        /// <summary>  
        /// 二进制序列化  
        /// </summary>  
        public static byte[] BinarySerialize(object obj)
        {
            if (null == obj)
            {
                ZLogger.Error("空对象不可进行序列化");
                return null;
            }
            byte[] b;
            try
            {               
                MemoryStream stream = new MemoryStream();
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(stream, obj);
                // ToArray copies only the bytes written, not the stream's whole internal buffer.
                b = stream.ToArray();
                stream.Close();
                stream.Dispose();
                ZLogger.Info("序列化对象成功");
            }
            catch (Exception e)
            {
                ZLogger.Error("序列化对象失败；错误信息：{0}", new object[] { e.Message });
                return null;
            }              

            return b;
        }

        /// <summary>
        /// 对象保存到文件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="savePath"></param>
        public static void SaveFile(object obj, string savePath)
        {
            if (null == obj)
            {
                ZLogger.Error("空对象不可进行序列化，指定的保存路径为：{0}", new object[] { savePath });
                return;
            }

            // Folders missing from the path are created before the file is opened; this step sits
            // outside the try below.
            string parentDir = Path.GetDirectoryName(savePath);
            if (!Directory.Exists(parentDir))
            {
                Directory.CreateDirectory(parentDir);
            }

            // FileMode.Create replaces any existing file at savePath. The using declaration
            // disposes the stream when the try block ends, and the explicit Close flushes it
            // before success is logged.
            try
            {
                using FileStream fStream = new FileStream(savePath, FileMode.Create);
                BinaryFormatter bf = new BinaryFormatter();
                
                bf.Serialize(fStream, obj);
                fStream.Close();
                ZLogger.Info("保存对象成功，保存路径：{0}", new object[] { savePath });
            }
            catch (Exception e)
            {
                ZLogger.Error("序列化对象失败，指定的保存路径为：{0}；错误信息：{1}", new object[] { savePath, e.Message });
            }
        }



        /// <summary>
        /// 从文件中读取序列化的对象
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static object LoadFile(string path)
        {
            object obj = null;
            // A missing file returns null without any log, the same value a failed read returns.
            if (FileUtils.IsFileExists(path))
            {
                // The file is opened read-only, and FileShare.Read lets other readers open it at
                // the same time.
                try
                {
                    using FileStream fStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new UBinder();
                    obj = bf.Deserialize(fStream);
                    fStream.Close();
                } 
                catch (Exception e)
                {
                    ZLogger.Error("读取失败，指定的路径为：{0}；错误信息：{1}", new object[] { path, e.Message });
                }
            }

            return obj;
        }


    }
}
