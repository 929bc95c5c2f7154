// Stand-in for the Unity engine: inspector and editor attributes (no effect here). Not the engine.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)] public sealed partial class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed partial class ExecuteInEditMode : Attribute { }
}
