// Stand-in for Unity's script attributes and the UnityEngine.UI / UnityEngine.EventSystems namespaces (imported by src, no members used).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI
{
    static class NamespaceAnchor { }
}

namespace UnityEngine.EventSystems
{
    static class NamespaceAnchor { }
}
