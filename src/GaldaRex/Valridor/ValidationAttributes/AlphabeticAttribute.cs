/*
 * Accepts a value only when its ToString() text holds ASCII letters alone, checked through
 * StringHelper.IsAlpha.
 */
namespace GaldaRex.Valridor.ValidationAttributes
{
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// The alphabetic attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | 
                       AttributeTargets.Field | 
                       AttributeTargets.Parameter,
                    AllowMultiple = false)]
    public class AlphabeticAttribute : ValidationAttribute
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
            // Null and empty text pass. Digits, spaces and accented letters such as é fail, and a
            // non-string value is checked through its ToString() form.
            return value == null || StringHelper.IsAlpha(value.ToString());
        }
    }
}
