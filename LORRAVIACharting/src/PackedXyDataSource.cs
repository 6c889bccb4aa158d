/*
 * Presents two parallel double arrays, arguments and values, as a read-only non-generic IList
 * whose items are PackedXyPoint objects created on demand. The constructor rejects null or
 * unequal-length arrays, so the indexer, enumerator, CopyTo and IndexOf can all read both arrays
 * at the same index. Every mutating IList member throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LORRAVIA.Charting
{
    /// <summary>
    /// Lightweight immutable point representation using double arguments and values.
    /// </summary>
    public sealed class PackedXyPoint
    {
        public PackedXyPoint(double argument, double value)
        {
            Argument = argument;
            Value = value;
        }

        public double Argument { get; }
        public double Value { get; }
    }

    /// <summary>
    /// Borrowed struct-of-arrays data source that avoids DataRow allocations. Implements IList for compatibility with DevExpress.
    /// </summary>
    public sealed class PackedXyDataSource : IList
    {
        /// <summary>
        /// The caller's arrays are kept by reference, not copied. Arguments and Values hand the
        /// same arrays back, so writes through them show up in later reads.
        /// </summary>
        private readonly double[] _arguments;
        private readonly double[] _values;

        public PackedXyDataSource(double[] arguments, double[] values)
        {
            _arguments = arguments ?? throw new ArgumentNullException(nameof(arguments));
            _values = values ?? throw new ArgumentNullException(nameof(values));

            if (_arguments.Length != _values.Length)
            {
                throw new ArgumentException("Argument and value arrays must have the same length.");
            }
        }

        public double[] Arguments => _arguments;
        public double[] Values => _values;

        public int Count => _arguments.Length;

        public bool IsReadOnly => true;

        public bool IsFixedSize => true;

        public bool IsSynchronized => false;

        public object SyncRoot => this;

        public object this[int index]
        {
            get
            {
                // The unsigned cast folds both bounds into one test: -1 becomes 4294967295, which
                // is never below a length.
                if ((uint)index >= (uint)_arguments.Length)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }

                // A new point is built on every read, so two reads of one index give equal values
                // but distinct objects.
                return new PackedXyPoint(_arguments[index], _values[index]);
            }
            set => throw new NotSupportedException("PackedXyDataSource is read-only.");
        }

        public bool Contains(object value)
        {
            return IndexOf(value) >= 0;
        }

        public int IndexOf(object value)
        {
            // Anything other than a PackedXyPoint, including null, is never found.
            if (value is not PackedXyPoint point)
            {
                return -1;
            }

            for (int i = 0; i < _arguments.Length; i++)
            {
                // Matches by value, so a point returned by the indexer is found. When pairs are
                // duplicated it returns the first one, and a pair holding NaN never matches
                // because NaN == NaN is false.
                if (_arguments[i] == point.Argument && _values[i] == point.Value)
                {
                    return i;
                }
            }

            return -1;
        }

        public void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            for (int i = 0; i < _arguments.Length; i++)
            {
                // Writes Count items starting at index; the target array's own SetValue bounds and
                // type checks decide what happens with a short or mistyped target.
                array.SetValue(new PackedXyPoint(_arguments[i], _values[i]), index + i);
            }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < _arguments.Length; i++)
            {
                yield return new PackedXyPoint(_arguments[i], _values[i]);
            }
        }

        public int Add(object value) => throw new NotSupportedException("PackedXyDataSource is read-only.");

        public void Clear() => throw new NotSupportedException("PackedXyDataSource is read-only.");

        public void Insert(int index, object value) => throw new NotSupportedException("PackedXyDataSource is read-only.");

        public void Remove(object value) => throw new NotSupportedException("PackedXyDataSource is read-only.");

        public void RemoveAt(int index) => throw new NotSupportedException("PackedXyDataSource is read-only.");
    }
}
