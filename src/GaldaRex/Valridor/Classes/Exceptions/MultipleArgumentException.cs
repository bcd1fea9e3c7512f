/*
 * Exception that records a message and the names of several arguments, and reports them together
 * only through ToString.
 */
using System;

namespace GaldaRex.Valridor.Classes.Exceptions
{
    public class MultipleArgumentException : Exception
    {
        private readonly string _message;
        private readonly string[] _argumentNames;
        
        public MultipleArgumentException(string message, params string[] argumentNames)
        {
            _message = message;
            _argumentNames = argumentNames;
        }

        /// <summary>
        /// With names "a" and "b" this gives "Multiple arguments caused an exception: a, b."
        /// followed by the message. Message itself stays the base default.
        /// </summary>
        public override string ToString()
        {
            return "Multiple arguments caused an exception: " + string.Join(", ", _argumentNames) + ". \n Message: " + _message;
        }
    }
}
