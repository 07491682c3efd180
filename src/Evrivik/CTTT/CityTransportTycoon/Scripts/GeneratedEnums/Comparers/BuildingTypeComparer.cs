/*
 * Equality comparer for BuildingTypeEnum that compares values directly and uses each value's
 * integer cast as its hash.
 */
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Comparers
{

	public struct BuildingTypeComparer : IEqualityComparer<BuildingTypeEnum>
	{
		public bool Equals(BuildingTypeEnum x, BuildingTypeEnum y)
		{
			return x == y;
		}

		public int GetHashCode(BuildingTypeEnum obj)
		{
			return (int)obj;
		}
	}
}
