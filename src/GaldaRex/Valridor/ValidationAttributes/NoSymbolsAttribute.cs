/*
 * Rejects text containing any character in a Unicode symbol category, tested one character at a
 * time through the IsSymbol extension.
 */
namespace GaldaRex.Valridor.ValidationAttributes
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    [AttributeUsage(AttributeTargets.Property |
                       AttributeTargets.Field |
                       AttributeTargets.Parameter,
                    AllowMultiple = false)]
    public class NoSymbolsAttribute : ValidationAttribute
    {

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
            // Symbols such as '+', '$' and '^' fail. Punctuation like '!', '@' and '-' is not a
            // symbol category and passes, and null and empty also pass.
            return value == null || value.ToString().All(x => !x.IsSymbol());
        }
    }
}
