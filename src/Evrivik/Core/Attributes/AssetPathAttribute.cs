/*
 * Attribute allowed only on fields, taking a type and an optional list flag.
 */
using System;

namespace Evrivik.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AssetPathAttribute : Attribute
    {
        public AssetPathAttribute(Type assetType, bool allowList = false)
        {
        }
    }
}
