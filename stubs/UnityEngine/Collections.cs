// Stand-in for Unity.Collections: one script imports the namespace and uses none of its types.
using System;

namespace Unity.Collections
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReadOnlyAttribute : Attribute { }
}
