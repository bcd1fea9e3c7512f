/*
 * Exception that carries an old version, a new version and a description of what they belong to,
 * and formats them into one sentence.
 */
using System;

namespace GaldaRex.Valridor.Classes.Exceptions
{
    public class VersionMismatchException : Exception
    {
        public string OldVersion { get; set; }
        public string NewVersion { get; set; }
        public string VersionDescription { get; set; }
        public VersionMismatchException(string oldVersion, string newVersion, string versionDescription)
        {
            OldVersion = oldVersion;
            NewVersion = newVersion;
            VersionDescription = versionDescription;
        }
        /// <summary>
        /// With "schema", "1" and "2" this gives "The version for schema '1' doesn't match the
        /// current version '2'." Message stays the base default.
        /// </summary>
        public override string ToString()
        {
            return "The version for " + VersionDescription + " '" + OldVersion + "' doesn't match the current version '" + NewVersion + "'.";
        }

    }
}
