/*
 * Static table of resource locations. The .assetbundle paths are relative to the resource root,
 * while the Res paths name the same kinds of asset relative to the Resources folder, without an
 * extension. The Lua and PB prefixes are combined into /Resources/ paths, and the two DE keys are
 * kept with them.
 */
namespace Zero.TelnoLio.Game
{
    using UnityEngine;
    using Zero.Plugins.Extend;

     /// <summary>
    /// 代码执行时的地址，如果使用ab，则表示ab的打包路径；
    /// 如果使用源码，则是assets开始的地址
    /// </summary>
    public class GameCommPaths
    {
        /// <summary>
        /// ab资源的相对路径(相对于当前资源的根路径)
        /// </summary>
        public readonly static string FontFilePath = "Zero/Font/FZY4JW.assetbundle";
        /// <summary>
        /// Bundle paths carry the .assetbundle extension; their Res counterparts below drop it.
        /// </summary>
        public readonly static string FirstLoadViewFilePath = "Zero/UI/Module/FirstLoad/UFirstLoadView.assetbundle";
        public readonly static string LuaListFilePath = "Zero/Lua/lua.assetbundle";
        public readonly static string LuaListFileXPath = "Zero/Lua/luax.assetbundle";

        /// <summary>
        /// res资源的相对路径(相对于Resources文件夹)
        /// </summary>
        public readonly static string FontFileResPath = "Zero/Font/FZY4JW";
        public readonly static string FirstLoadViewFileResPath = "Zero/UI/Module/FirstLoad/UFirstLoadView";
        /// <summary>
        /// Unlike the other entries, this one has no Zero/ folder, so it sits at the Resources
        /// root.
        /// </summary>
        public readonly static string ABDepListFileResPath = "assetbundleDepList";
        public readonly static string ShaderListFileResPath = "Zero/Shader/ShaderList";
        /// <summary>
        /// LuaFilePrePath and PBFilePrePath are built from this and PBListPrePath during static
        /// initialization, which runs in textual order. These two must therefore stay declared
        /// above them. The results are "/Resources/Zero/Lua/" and "/Resources/Zero/PB/".
        /// </summary>
        public readonly static string LuaListPrePath = "Zero/Lua/";
        public readonly static string LuaListFileResPath = "Zero/Lua/lua";
        public readonly static string LuaListFileXResPath = "Zero/Lua/luax";
        public readonly static string PBListPrePath = "Zero/PB/";
        public readonly static string PBListFileResPath = "Zero/PB/pb";

        public readonly static string LoadingTipsDataFileResPath = "Zero/Xml/SysLoading_tips";

        /// <summary>
        /// lua文件路径前缀
        /// </summary>
        public readonly static string LuaFilePrePath = "/Resources/" + LuaListPrePath;

        /// <summary>
        /// lua文件解密的key值
        /// </summary>
        public readonly static string LuaDEFileKey = "de";

        /// <summary>
        /// pb文件路径前缀
        /// </summary>
        public readonly static string PBFilePrePath = "/Resources/" + PBListPrePath;

        /// <summary>
        /// pb文件解密的key值
        /// </summary>
        public readonly static string PBDEFileKey = "de";
    }
}
