using System;

namespace Evrivik.Core.Attributes
{
    /// <summary>
    /// Marks a string field as the Resources path of an asset of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AssetPathAttribute : Attribute
    {
        public AssetPathAttribute(Type assetType, bool allowList = false)
        {
        }
    }
}
