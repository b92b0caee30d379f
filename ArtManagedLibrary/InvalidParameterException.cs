/*
 * Reports a tool parameter that is missing or has the wrong type, keeping the parameter name and,
 * for type mismatches, the expected type.
 */
using System;

namespace ArtManagedLibrary
{
    public class InvalidParameterException : ApplicationException
    {
        private string toolParameterName;
        private Type desiredType;

        public InvalidParameterException(string missingParameterName)
            : base("Missing parameter " + missingParameterName)
        {
            this.toolParameterName = missingParameterName;
        }

        /// <summary>
        /// A null desiredType throws NullReferenceException while building the base message, before
        /// either field is set.
        /// </summary>
        public InvalidParameterException(string parameterName, Type desiredType)
            : base("Parameter " + parameterName + " is not of Type " + desiredType.Name)
        {
            this.toolParameterName = parameterName;
            this.desiredType = desiredType;
        }

        public string ToolParameterName { get { return this.toolParameterName; } }

        private Type Type { get { return this.desiredType; } }
    }
}
