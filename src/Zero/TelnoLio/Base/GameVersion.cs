/*
 * Defines version records that are read from and written to comma-separated lines of version
 * lists. GameVersionEntry holds an untyped version and compares it by string form.
 * GameMajorVersion, GameResVerEntry and GameUpdatePkgVerEntry add their own fields, a ToVersionStr
 * that writes one line and a CreateFromStr that parses one back. CreateFromStr logs and returns
 * null on a malformed line instead of throwing.
 */
using System;

namespace Zero.TelnoLio.Base
{
    public class GameVersionEntry
    {
        public object version { get { return _version; } set { _version = value; } }
        protected object _version = null;
        public GameVersionEntry(object version)
        {
            _version = version;
        }

        /// <summary>
        /// The base record has no line format and yields an empty string.
        /// </summary>
        public virtual string ToVersionStr()
        {
            return "";
        }

        /// <summary>
        /// Compares string forms, so the int 3 and the string "3" count as equal. Both versions
        /// must be non-null, or ToString throws.
        /// </summary>
        public virtual bool IsTheSameVersion(object version)
        {
            return version.ToString() == _version.ToString();
        }

        /// <summary>
        /// A null entry gives false; otherwise the other entry's override of IsTheSameVersion
        /// decides.
        /// </summary>
        public bool IsTheSameVersionWith(GameVersionEntry entry)
        {
            return entry != null && entry.IsTheSameVersion(_version);
        }
    }

    public class GameMajorVersion : GameVersionEntry
    {
        public GameMajorVersion(object vertion) : base(vertion)
        {
        }
        public override string ToVersionStr()
        {
            // Writes "#version,V,0,0", which CreateFromStr reads back by taking field 1.
            return string.Format("#version,{0},0,0", _version);
        }
        public static GameMajorVersion CreateFromStr(string str)
        {
            if (string.IsNullOrEmpty(str)) return null;
            if (str.IndexOf(',') < 0)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（没有【{0}】分隔符）：{1}", ',', str));
                return null;
            }
            string[] sf = str.Split(',');
            // Exactly four fields are required, so "#version,7,0,0" parses to version "7" while a
            // five-field line is rejected.
            if (4 != sf.Length)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（属性数不足{0}）：{1}", 4, str));
                return null;
            }
            return new GameMajorVersion(sf[1]);
        }
    }

    public class GameResVerEntry : GameVersionEntry
    {
        /// <summary>
        /// Resource types stored as the optional fifth field. DLCItem always downloads RT_NECESSARY
        /// and RT_NULL entries and may skip the others when they are up to date.
        /// </summary>
        public const int RT_NULL = 0;
        public const int RT_NECESSARY = 1;
        public const int RT_DOWNLOAD = 2;
        public const int RT_DOWNLOAD_PRELOAD = 3;
        public const int RT_DOWNLOAD_NOPD = 4;
        public const int RT_DOWNLOAD_NOPD_PRELOAD = 5;
        public string filePath { get { return _filePath; } }
        public int byteSize { get { return _byteSize; } set { _byteSize = value; } }
        public int svnVersion { get { return _svnVersion;}set{_svnVersion = value;} }
        public int resType { get { return _resType; } set { _resType = value; } }
        string _filePath = null;
        int _byteSize = 0;
        int _svnVersion = 0;
        int _resType = RT_NECESSARY;
        public GameResVerEntry(string filePath, object vertion, int byteSize, int svnVersion,int resT = RT_NECESSARY) : base(vertion)
        {
            _filePath = filePath;
            _byteSize = byteSize;
            _svnVersion = svnVersion;
            _resType = resT;
        }

        public GameResVerEntry Clone()
        {
            return new GameResVerEntry(_filePath, _version, _byteSize, _svnVersion, _resType);
        }

        public override string ToVersionStr()
        {
            // Line format "path,version,byteSize,svnVersion,resType", for example
            // "ui/a.ab,v1,2048,17,2".
            return string.Format("{0},{1},{2},{3},{4}", _filePath, _version, _byteSize, _svnVersion, _resType);
        }

        public static GameResVerEntry CreateFromStr(string str)
        {
            if (string.IsNullOrEmpty(str)) return null;
            if (str.IndexOf(',') < 0)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（没有【{0}】分隔符）：{1}", ',', str));
                return null;
            }
            string[] sf = str.Split(',');
            // At least four fields are required; fields after the fifth are ignored.
            if (4 > sf.Length)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（属性数不足{0}）：{1}", 4, str));
                return null;
            }
            int byteSize = RT_NECESSARY;
            try
            {
                // An unparsable size or svn version rejects the whole line with null.
                byteSize = int.Parse(sf[2]);
            }
            catch (Exception)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（文件大小格式出错{0})", str));
                return null;
            }
            int ver = RT_NECESSARY;
            try
            {
                ver = int.Parse(sf[3]);
            }
            catch (Exception)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（文件版本格式出错{0})", str));
                return null;
            }
            int resT = RT_NECESSARY;
            // The type field is optional: a missing or unparsable value falls back to RT_NECESSARY
            // instead of rejecting the line.
            if (sf.Length >= 5)
            {
                try
                {
                    resT = int.Parse(sf[4]);
                }
                catch (Exception)
                {
                    resT = RT_NECESSARY;
                }
            }
            // The version stays a string; comparisons use its string form.
            return new GameResVerEntry(sf[0], sf[1], byteSize, ver,resT);
        }
    }

    public class GameUpdatePkgVerEntry : GameVersionEntry
    {
        public string filePath { get { return _filePath; } }
        public int byteSize { get { return _byteSize; } set { _byteSize = value; } }
        string _filePath = null;
        int _byteSize = 0;
        public GameUpdatePkgVerEntry(string filePath, object vertion, int byteSize) : base(vertion)
        {
            _filePath = filePath;
            _byteSize = byteSize;
        }

        public GameUpdatePkgVerEntry Clone()
        {
            return new GameUpdatePkgVerEntry(_filePath, _version, _byteSize);
        }

        public override string ToVersionStr()
        {
            // The line starts with '#', and its fourth field is always written as 0.
            return string.Format("#{0},{1},{2},0", _filePath, _version, _byteSize);
        }

        public static GameUpdatePkgVerEntry CreateFromStr(string str)
        {
            if (string.IsNullOrEmpty(str)) return null;
            // Drops the first character, expected to be '#', so "#p.zip,v3,5000,0" is read as
            // "p.zip,v3,5000,0". A one-character line becomes empty and fails the separator check.
            str = str.Substring(1, str.Length - 1);
            if (str.IndexOf(',') < 0)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（没有【{1}】分隔符）：{0}", str, ','));
                return null;
            }
            string[] sf = str.Split(',');
            // Exactly four fields are required; the fourth is not read.
            if (4 != sf.Length)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（属性数不足{1}）：{0}", str, 4));
                return null;
            }
            int byteSize = 1;
            try
            {
                byteSize = int.Parse(sf[2]);
            }
            catch (Exception)
            {
                ZLogger.Error(string.Format("非法的版本信息字符串（文件大小格式出错{0})", str));
                return null;
            }
            return new GameUpdatePkgVerEntry(sf[0], sf[1], byteSize);
        }
    }
}
