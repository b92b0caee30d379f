/*
 * Keeps the pointwise minimum of straight-line limits over an index range from 0 to 1, stored as
 * an ordered chain of linear sections. A new instance holds one section from 0 to 1 with both
 * values at positive infinity, so the first CombineRange call replaces it with its own line. Each
 * later call compares every section with the new line and splits sections where the two cross. It
 * then rebuilds the chain, merging the consecutive parts where the new line is lower into single
 * sections.
 */
using System.Collections.Generic;

namespace RalbeTec
{
    /// <summary>
    /// Специальный набор
    /// </summary>
    public class MinRangeInterval
    {
        /// <summary>
        /// Мин - набор участков отрезка
        /// </summary>
        private List<IntervalSection> pattern;

        /// <summary>
        /// Инициализирует новый пустой экземпляр
        /// </summary>
        public MinRangeInterval()
        {
            pattern = new List<IntervalSection>();
            pattern.Add(new IntervalSection());
        }
        /// <summary>
        /// Текущий полный набор
        /// </summary>
        public List<IntervalSection> Pattern
        {
            // Returns the live list, not a copy. CombineRange expects its sections ordered by
            // index, each starting where the previous one ends, and the first one starting at 0.
            get { return pattern; }
        }

        /// <summary>
        /// Добавляет в мин-набор новый набор с добавлением ограничений
        /// </summary>
        /// <param name="start">Значение ограничения в начале</param>
        /// <param name="end">Значение ограничения в конце</param>
        public void CombineRange(double start, double end)
        {
            // newPattern and newSections are filled in step, one entry each. A null entry in
            // newSections means the old section stays lowest. A non-null entry is the piece of the
            // new line that replaces it.
            List<IntervalSection> newPattern = new List<IntervalSection>();
            List<IntervalSection> newSections = new List<IntervalSection>();
            IntervalSection last = null;
            double nextStart = start;
            foreach (IntervalSection item in this.pattern)
            {
                last = item;
                double innerStart = nextStart;
                // The new line runs from start at index 0 to end at index 1. nextStart carries its
                // value from one section end to the next. For example, start 5, end 1 and EndIndex
                // 0.25 give 5*0.75 + 1*0.25 = 4.
                double innerEnd = (last.EndIndex == 1.0) ?
                    end :
                    start * (1.0 - last.EndIndex) + end * last.EndIndex;
                nextStart = innerEnd;

                if (last.StartValue < innerStart)
                {
                    if (last.EndValue <= innerEnd)            // весь интервал соответствует ограничениям
                    {
                        newPattern.Add(last);
                        newSections.Add(null);
                        continue;
                    }
                    else                                        // только начало участка соответствует ограничениям
                    {
                        double myDev = last.EndValue - last.StartValue;
                        double devi = innerEnd - innerStart;
                        double myInd = last.EndIndex - last.StartIndex;
                        double k = (last.StartValue - innerStart) * myInd / (devi - myDev);
                        double ind = last.StartIndex + k;
                        double val = innerStart + k * devi / myInd;
                        IntervalSection left = new IntervalSection();
                        left.StartIndex = last.StartIndex;
                        left.StartValue = last.StartValue;
                        left.EndIndex = ind;
                        left.EndValue = val;
                        newPattern.Add(left);
                        IntervalSection right = new IntervalSection();
                        right.StartIndex = ind;
                        right.StartValue = val;
                        right.EndIndex = last.EndIndex;
                        right.EndValue = last.EndValue;
                        newPattern.Add(right);
                        newSections.Add(null);
                        // The part after the crossing is replaced by the line from (ind, val) to
                        // the section end. The right piece paired with it in newPattern is dropped
                        // when the entries are merged.
                        IntervalSection bad = new IntervalSection();
                        bad.StartIndex = ind;
                        bad.StartValue = val;
                        bad.EndIndex = last.EndIndex;
                        bad.EndValue = innerEnd;
                        newSections.Add(bad);
                        continue;
                    }
                }
                else                                                // начало участка выходит за ограничения
                {
                    // A section starting exactly on the line is kept only if it ends strictly
                    // below it. Otherwise the line replaces the whole section.
                    if (last.StartValue == innerStart)             // входит на грани начала
                    {
                        if (last.EndValue < innerEnd)                 // весь интервал соответствует ограничениям
                        {
                            newPattern.Add(last);
                            newSections.Add(null);
                        }
                        else                                            // все ограниченое попадает в исходный интервал
                        {
                            newPattern.Add(last);
                            IntervalSection bad = new IntervalSection();
                            bad.StartIndex = last.StartIndex;
                            bad.StartValue = innerStart;
                            bad.EndIndex = last.EndIndex;
                            bad.EndValue = innerEnd;
                            newSections.Add(bad);
                        }
                    }
                    else if (last.EndValue < innerEnd)                        // конец между границами
                    {
                        // This is the same crossing, mirrored. The section starts above the line
                        // and ends below it, so the part before the crossing is replaced.
                        double myDev = last.EndValue - last.StartValue;
                        double devi = innerEnd - innerStart;
                        double myInd = last.EndIndex - last.StartIndex;
                        double k = (last.StartValue - innerStart) * myInd / (devi - myDev);
                        double ind = last.StartIndex + k;
                        double val = innerStart + k * devi / myInd;
                        IntervalSection left = new IntervalSection();
                        left.StartIndex = last.StartIndex;
                        left.StartValue = last.StartValue;
                        left.EndIndex = ind;
                        left.EndValue = val;
                        newPattern.Add(left);
                        IntervalSection right = new IntervalSection();
                        right.StartIndex = ind;
                        right.StartValue = val;
                        right.EndIndex = last.EndIndex;
                        right.EndValue = last.EndValue;
                        newPattern.Add(right);
                        IntervalSection bad = new IntervalSection();
                        bad.StartIndex = last.StartIndex;
                        bad.StartValue = innerStart;
                        bad.EndIndex = ind;
                        bad.EndValue = val;
                        newSections.Add(bad);
                        newSections.Add(null);
                    }
                    else                                                     // конец внутри участка
                    {
                        // The section starts above the line and ends at or above it, so the line
                        // takes its whole span.
                        newPattern.Add(last);
                        IntervalSection bad = new IntervalSection();
                        bad.StartIndex = last.StartIndex;
                        bad.StartValue = innerStart;
                        bad.EndIndex = last.EndIndex;
                        bad.EndValue = innerEnd;
                        newSections.Add(bad);
                    }
                }
            }
            // Sections paired with null are copied as they are. Each run of consecutive
            // replacement pieces lies on one straight line and touches end to start, so the run
            // becomes a single section.
            this.pattern.Clear();
            while (newPattern.Count > 0)
            {
                if ((newPattern.Count > 0) && (newSections[0] == null))
                {
                    pattern.Add(newPattern[0]);
                    newPattern.RemoveAt(0);
                    newSections.RemoveAt(0);
                    continue;
                }
                // sect is at least 1 here, because newSections[0] is not null, so every pass
                // removes at least one entry.
                int sect = 0;
                for (; sect < newSections.Count; sect++)
                    if (newSections[sect] == null)
                        break;
                if (sect > 0)
                {
                    IntervalSection section = new IntervalSection();
                    section.StartIndex = newSections[0].StartIndex;
                    section.StartValue = newSections[0].StartValue;
                    section.EndIndex = newSections[sect - 1].EndIndex;
                    section.EndValue = newSections[sect - 1].EndValue;
                    pattern.Add(section);
                    newPattern.RemoveRange(0, sect);
                    newSections.RemoveRange(0, sect);
                }
            }

            // Drops zero-width sections, such as the left piece a crossing with k = 0 would leave.
            for (int i = pattern.Count - 1; i >= 0; i--)
            {
                if (pattern[i].StartIndex == pattern[i].EndIndex)
                    pattern.RemoveAt(i);
            }
        }
    }
}
