// Stand-in for TinyJSON's attributes (the game's customized copy of pbhogan/TinyJSON).
using System;

namespace TinyJSON
{
    /// <summary>Includes a non-public field or any property in encoding and decoding.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class IncludeAttribute : Attribute
    {
    }

    /// <summary>Leaves a member out of encoding and decoding.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ExcludeAttribute : Attribute
    {
    }

    /// <summary>Reads (and writes) a member under another JSON key.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class AliasAttribute : Attribute
    {
        public AliasAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>Marks a method called on the root object before JSON.Dump encodes it.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class BeforeEncodeAttribute : Attribute
    {
    }

    /// <summary>Marks a method called on every decoded object once its members are set.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AfterDecodeAttribute : Attribute
    {
    }
}
