/*
 * Accepts text that parses as a DateTime in the current culture, optionally also requiring it to
 * be at or after, or at or before, the current local time.
 */
namespace GaldaRex.Valridor.ValidationAttributes
{
    using System;
    using System.ComponentModel.DataAnnotations;

    [AttributeUsage(AttributeTargets.Property |
                       AttributeTargets.Field |
                       AttributeTargets.Parameter,
                    AllowMultiple = false)]
    public class DateAttribute : ValidationAttribute
    {
        public bool InTheFuture;
        public bool InThePast;

        public DateAttribute(bool inTheFuture = false, bool inThePast = false)
        {
            this.InTheFuture = inTheFuture;
            this.InThePast = inThePast;
        }

        public override bool IsValid(object value)
        {
            // a null value is left to [Required]
            if (value == null)
                return true;

            // check if format is correct
            DateTime d;
            var result = DateTime.TryParse(value.ToString(), out d);

            // additional rules
            if (InTheFuture)
                return result && d >= DateTime.Now;
            // InTheFuture is checked first, so when both flags are set only the future rule
            // applies. A date without a time parses as midnight, so today's date fails InTheFuture
            // once the day has begun but passes InThePast.
            if (InThePast)
                return result && d <= DateTime.Now;

            return result;
        }
    }
}
