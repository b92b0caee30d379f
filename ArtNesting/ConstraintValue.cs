/*
 * Holds a ranked score for a nesting layout under fixture and cut-area constraints: a hard
 * violation amount, a count of unfitted fixtures, and any number of soft violation levels. Values
 * are ordered hard violation first, then unfitted count, then the soft levels, and a smaller value
 * sorts first. All relational and equality operators, Equals and the non-generic CompareTo go
 * through CompareTo(ConstraintValue). Because the soft levels live in a List, a plain struct copy
 * shares that list, while Clone gives an independent one.
 */
using System;
using System.Collections.Generic;

namespace ArtNesting
{
    /// <summary>
    ///  夹具及裁剪区域的约束值
    /// </summary>
    public struct ConstraintValue : IComparable<ConstraintValue>, ICloneable, IComparable
    {
        private double hardViolation;
        /// <summary>
        /// 硬性约束。不考虑软约束，如果不等于0，则硬性约束违反，在约束中是最高等级
        /// </summary>
        public double HardViolation { get => hardViolation; set => hardViolation = value; }

        private int unfitted;
        /// <summary>
        /// 未贴合夹具的数量
        /// </summary>
        public int Unfitted { get => unfitted; set => unfitted = value; }

        /// <summary>
        /// Created lazily by the indexer. Null means there are no levels, and any level past the
        /// end of the list reads as 0.
        /// </summary>
        private List<double> softViolationLevels;
        /// <summary>
        /// 软性约束层数
        /// </summary>
        public int SoftViolationLevels
        {
            get
            {
                if (softViolationLevels == null) return 0;
                return softViolationLevels.Count;
            }
        }

        /// <summary>
        /// 获得某层软性约束值。如果该层未设置，它的值为0
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double this[int index]
        {
            get
            {
                if (softViolationLevels == null) softViolationLevels = new List<double>();
                if (index < 0)
                    throw new ArgumentOutOfRangeException("索引不能小于0");
                // Unset levels read as 0 rather than throwing, so two values with different level
                // counts can still be compared level by level.
                if (index >= softViolationLevels.Count) return 0;
                return softViolationLevels[index];
            }
            // Writing past the end first pads the list with zeros. For example, setting index 2 on
            // an empty list gives [0, 0, value].
            set
            {
                if (softViolationLevels == null) softViolationLevels = new List<double>();
                if (index < 0)
                    throw new ArgumentOutOfRangeException("索引不能小于0");
                while (softViolationLevels.Count <= index) softViolationLevels.Add(0);
                softViolationLevels[index] = value;
            }
        }

        /// <summary>
        /// 加权和函数
        /// </summary>
        /// <returns></returns>
        private double WeightedSum()
        {
            // Level i gets weight 10^i, so higher levels weigh more. For example, levels [3, 2]
            // give 3*1 + 2*10 = 23. A level of 10 or more can still outweigh the level above it:
            // [15, 0] sums to 15 and [0, 1] sums to 10.
            double result = 0;
            double weight = 1;
            for (int i = 0; i < SoftViolationLevels; i++)
            {
                result += this[i] * weight;
                weight *= 10;
            }
            return result;
        }

        /// <summary>
        /// Equality means CompareTo returns 0. Two values with different soft lists can therefore
        /// be equal when their hard violation, unfitted count and weighted sums match.
        /// </summary>
        public static bool operator ==(ConstraintValue v1, ConstraintValue v2)
        {
            if (object.ReferenceEquals(v1, v2))
                return true;
            if ((object)v1 == null)
                return false;
            if ((object)v2 == null)
                return false;
            return (v1.CompareTo(v2) == 0);
        }

        public static bool operator !=(ConstraintValue v1, ConstraintValue v2)
        {
            return !(v1 == v2);
        }

        public static bool operator <(ConstraintValue v1, ConstraintValue v2)
        {
            if ((object)v1 == null)
                throw new ArgumentNullException("v1");
            if ((object)v2 == null)
                throw new ArgumentNullException("v2");
            return (v1.CompareTo(v2) < 0);
        }

        public static bool operator >(ConstraintValue v1, ConstraintValue v2)
        {
            if ((object)v1 == null)
                throw new ArgumentNullException("v1");
            if ((object)v2 == null)
                throw new ArgumentNullException("v2");
            return (v1.CompareTo(v2) > 0);
        }

        public static bool operator <=(ConstraintValue v1, ConstraintValue v2)
        {
            if ((object)v1 == null)
                throw new ArgumentNullException("v1");
            if ((object)v2 == null)
                throw new ArgumentNullException("v2");
            return (v1.CompareTo(v2) <= 0);
        }

        public static bool operator >=(ConstraintValue v1, ConstraintValue v2)
        {
            if ((object)v1 == null)
                throw new ArgumentNullException("v1");
            if ((object)v2 == null)
                throw new ArgumentNullException("v2");
            return (v1.CompareTo(v2) >= 0);
        }

        /// <summary>
        /// The resulting string comes from ToString, so it shows only the hard violation and the
        /// unfitted count.
        /// </summary>
        public static implicit operator string(ConstraintValue v)
        {
            return v.ToString();
        }

        public override string ToString()
        {
            return "{hv:" + hardViolation + ",unfitted:" + unfitted + "}";
        }

        public override bool Equals(object obj)
        {
            if(obj is ConstraintValue)
            {
                return (ConstraintValue)obj == this;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The hash is built from ToString, so the soft levels don't affect it.
            return this.ToString().GetHashCode();
        }

        public int CompareTo(ConstraintValue other)
        {
            if ((object)other == null)
                throw new ArgumentNullException("other");
            // 比较硬性约束
            if (hardViolation < other.hardViolation)
                return -1;
            if (hardViolation > other.hardViolation)
                return 1;

            // 比较未贴合夹具数量
            if (unfitted < other.unfitted)
                return -1;
            if (unfitted > other.unfitted)
                return 1;

            // 比较软性约束
            double thisWeighted = WeightedSum(), otherWeighted = other.WeightedSum();
            // A sum can become infinite from huge level values, or from enough levels that 10^i
            // exceeds the double range. If either sum is infinite, the else branch compares the
            // levels one by one, starting from the highest index, so the highest differing level
            // decides the order.
            if (!double.IsInfinity(thisWeighted) && !double.IsInfinity(otherWeighted))
            {
                return thisWeighted.CompareTo(otherWeighted);
            }
            else
            {
                int cmpResult;
                for (int i = Math.Max(this.SoftViolationLevels, other.SoftViolationLevels) - 1; i > 0; i--)
                {
                    cmpResult = this[i].CompareTo(other[i]);
                    if (cmpResult != 0) return cmpResult;
                }
                // Level 0 is compared after the loop. This also covers values with no levels at
                // all, since this[0] then reads 0 on both sides.
                return this[0].CompareTo(other[0]);
            }
        }

        public object Clone()
        {
            ConstraintValue result = new ConstraintValue();
            result.hardViolation = this.hardViolation;
            result.unfitted = this.unfitted;
            // Copies each level into a new list, so later changes to the clone's levels don't
            // reach the original. A null list stays null in the clone.
            if (softViolationLevels != null)
            {
                result.softViolationLevels = new List<double>();
                double value;
                foreach (double v in softViolationLevels)
                {
                    value = v;
                    result.softViolationLevels.Add(value);
                }
            }
            return result;
        }

        public int CompareTo(object obj)
        {
            // The cast throws when obj is null or is not a ConstraintValue.
            return CompareTo((ConstraintValue)obj);
        }
    }
}
