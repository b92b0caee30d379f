namespace RalbeTec
{
    /// <summary>
    /// Участок отрезка (произвольного)
    /// </summary>
    public class IntervalSection
    {
        /// <summary>
        /// индекс начала участка в основном отрезке
        /// </summary>
        private double startIndex = 0.0;
        /// <summary>
        /// Значение в начале участка
        /// </summary>
        private double startValue = double.PositiveInfinity;
        /// <summary>
        /// Индекс конца участка
        /// </summary>
        private double endIndex = 1.0;
        /// <summary>
        /// Значение в конце участка
        /// </summary>
        private double endValue = double.PositiveInfinity;

        /// <summary>
        /// Индекс начала участка (индек вершины основного отрезка)
        /// </summary>
        public double StartIndex
        {
            // A new section spans the whole segment, index 0 to 1, with +∞ at both ends, which
            // MinRangeInterval treats as no limit yet. Indices are fractions of the main segment,
            // and the value is taken as linear between the two ends.
            get { return startIndex; }
            set { startIndex = value; }
        }
        /// <summary>
        /// Значение в начале участка
        /// </summary>
        public double StartValue
        {
            get { return startValue; }
            set { startValue = value; }
        }
        /// <summary>
        /// Индекс конца участка (индек вершины основного отрезка)
        /// </summary>
        public double EndIndex
        {
            get { return endIndex; }
            set { endIndex = value;  }
        }
        /// <summary>
        /// Значение в конце участка
        /// </summary>
        public double EndValue
        {
            get { return endValue; }
            set { endValue = value; }
        }

        /// <summary>
        /// Конвертировать в строковое представление
        /// </summary>
        /// <returns>Строка зарезервированного формата</returns>
        public override string ToString()
        {
            // Example output: "[0] (2) - [1] (3)". Doubles are formatted with the current culture.
            return "[" + this.startIndex + "] (" + this.startValue + ") - [" + this.endIndex + "] (" + this.endValue + ")";
        }
    }
}
