using System;

namespace CylaRen
{
    /// <summary>
    /// Marks a property that the settings editor keeps when it copies one object's settings onto
    /// another (Functions.RecursiveCopy), such as a tool's type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DontCopyAttribute : Attribute
    {
        public DontCopyAttribute(bool dontCopy)
        {
            DontCopy = dontCopy;
        }

        public bool DontCopy { get; private set; }
    }
}
