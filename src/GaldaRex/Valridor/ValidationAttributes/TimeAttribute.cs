/*
 * Accepts null or any text that TimeSpan.TryParse reads in the current culture, such as "1:30" for
 * ninety minutes or "1.02:00" for one day and two hours; everything else is rejected.
 */
namespace GaldaRex.Valridor.ValidationAttributes
{
    using System;
    using System.ComponentModel.DataAnnotations;

    [AttributeUsage(AttributeTargets.Property |
                       AttributeTargets.Field |
                       AttributeTargets.Parameter,
                    AllowMultiple = false)]
    public class TimeAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            // check if format is correct
            TimeSpan t;
            return value == null || TimeSpan.TryParse(value.ToString(), out t);
        }
    }
}
