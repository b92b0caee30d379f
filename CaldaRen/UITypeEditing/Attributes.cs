using System;

namespace CaldaRen.UITypeEditing
{
    /// <summary>
    /// Lowest value a property editor (TrackBarTypeEditor) offers for the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class MinimumAttribute : Attribute
    {
        public MinimumAttribute(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    /// <summary>
    /// Highest value a property editor offers for the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class MaximumAttribute : Attribute
    {
        public MaximumAttribute(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    /// <summary>
    /// Step between two values a property editor offers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IncrementAttribute : Attribute
    {
        public IncrementAttribute(double value)
        {
            Value = value;
        }

        public double Value { get; private set; }
    }

    /// <summary>
    /// Labels a property editor shows for the values, separated by '|'.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class StringAttribute : Attribute
    {
        public StringAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }
    }
}
