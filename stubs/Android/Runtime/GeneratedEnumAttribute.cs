// Stands in for Android.Runtime.GeneratedEnumAttribute: marks a parameter that takes a platform enum; nothing more.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
