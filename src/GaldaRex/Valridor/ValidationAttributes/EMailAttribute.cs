/*
 * Checks the ToString() text against one e-mail pattern; null is accepted.
 */
namespace GaldaRex.Valridor.ValidationAttributes
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Text.RegularExpressions;

    [AttributeUsage(AttributeTargets.Property |
                       AttributeTargets.Field |
                       AttributeTargets.Parameter,
                    AllowMultiple = false)]
    public class EMailAttribute : ValidationAttribute
    {

        #region Public Methods and Operators

        /// <summary>
        /// The is valid method.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// The System.Boolean should return true or false whether the user value matches the prefined value.
        /// </returns>
        public override bool IsValid(object value)
        {
            // The local part is one or more runs of letters, digits and the listed punctuation,
            // separated by single dots. After the @ come zero or more labels of 2 to 64 characters
            // each ending in a dot, then an ending of 2 to 64 letters. A one-character domain
            // label or a numeric ending therefore fails.
            return value == null ||
                Regex.IsMatch(
                    value.ToString(),
                    @"^(([!#\$\%\&\'\*\+\-\/\=\?\^\`\{\}\|\~_a-zA-Z0-9]+?)([.][!#\$\%\&\'\*\+\-\/\=\?\^\`\{\}\|\~_a-zA-Z0-9]+?)*?\@([a-zA-Z0-9\-_]{2,64}\.)*([a-zA-Z0-9\-]{2,64}\.)([a-zA-Z]){2,64})$");
        }

        #endregion
    }
}
