/*
 * Comparable version number parsed from a string by System.Version, which throws on text it cannot
 * parse.
 */
namespace Evrivik.Core.Database
{
    public class Version
    {
        private readonly System.Version version;

        public Version(string version)
        {
            this.version = new System.Version(version);
        }

        public static bool operator >(Version a, Version b)
        {
            return a.version > b.version;
        }

        public static bool operator <(Version a, Version b)
        {
            return a.version < b.version;
        }

        /// <summary>
        /// Major and minor only: "1.4.2" gives "1.4".
        /// </summary>
        public string ToStringWithoutBuild()
        {
            return version.ToString(2);
        }

        public override string ToString()
        {
            return version.ToString();
        }
    }
}
