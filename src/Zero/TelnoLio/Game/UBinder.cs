/*
 * Maps each type name that BinaryFormatter reads to a type in the assembly containing UBinder,
 * ignoring the assembly name recorded in the stream. SerializerUtils installs it before every
 * deserialization.
 */
namespace Zero.TelnoLio.Game
{
    using System;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.Serialization;
    using System.Reflection;
    using System.Runtime.Serialization.Formatters;
    using Zero.TelnoLio.Base;

    /// <summary>
    /// 序列化工具类
    /// </summary>
    public class UBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Assembly currAssembly = Assembly.GetExecutingAssembly();
            return currAssembly.GetType(typeName);
        }
    }
}
