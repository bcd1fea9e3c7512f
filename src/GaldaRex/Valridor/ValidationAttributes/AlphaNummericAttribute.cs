/*
 * Validates a property, field or parameter by calling StringHelper.IsAlphaNumeric on
 * value.ToString(), so only ASCII letters and digits pass.
 */
namespace GaldaRex.Valridor.ValidationAttributes
{
    using System;
    using System.ComponentModel.DataAnnotations;

    [AttributeUsage(AttributeTargets.Property |
                       AttributeTargets.Field |
                       AttributeTargets.Parameter,
                    AllowMultiple = false)]
    public class AlphaNummericAttribute : ValidationAttribute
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
            // Null passes and is left to [Required]. An empty string also passes, and a negative
            // number fails because of its '-' sign.
            return value == null || StringHelper.IsAlphaNumeric(value.ToString());
        }
    }
}
