using System;
using System.Collections;
using System.Collections.Generic;

namespace peldador.Utils
{
    /// <summary>
    /// The project's own sequence helpers, used in place of System.Linq. Unlike Linq, First and
    /// Last give default(T) (null for classes) when nothing matches instead of throwing.
    /// </summary>
    public static class IEnumerableExtensions
    {
        public static IEnumerable<int> Range(int start, int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            for (int i = 0; i < count; i++)
            {
                yield return start + i;
            }
        }

        public static T First<T>(this IEnumerable<T> source)
        {
            foreach (T element in source)
            {
                return element;
            }
            return default(T);
        }

        public static T First<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (T element in source)
            {
                if (predicate(element))
                {
                    return element;
                }
            }
            return default(T);
        }

        public static T Last<T>(this IEnumerable<T> source)
        {
            T last = default(T);
            foreach (T element in source)
            {
                last = element;
            }
            return last;
        }

        /// <summary>
        /// Throws InvalidOperationException unless the sequence holds exactly one element.
        /// </summary>
        public static T Single<T>(this IEnumerable<T> source)
        {
            using (IEnumerator<T> enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    throw new InvalidOperationException("The sequence is empty.");
                }

                T single = enumerator.Current;
                if (enumerator.MoveNext())
                {
                    throw new InvalidOperationException("The sequence holds more than one element.");
                }
                return single;
            }
        }

        public static T ElementAt<T>(this IEnumerable<T> source, int index)
        {
            if (index >= 0)
            {
                foreach (T element in source)
                {
                    if (index == 0)
                    {
                        return element;
                    }
                    index--;
                }
            }
            throw new ArgumentOutOfRangeException("index");
        }

        public static bool Any<T>(this IEnumerable<T> source)
        {
            foreach (T element in source)
            {
                return true;
            }
            return false;
        }

        public static bool Any<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (T element in source)
            {
                if (predicate(element))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        public static bool Contains<T>(this IEnumerable<T> source, T value)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            foreach (T element in source)
            {
                if (comparer.Equals(element, value))
                {
                    return true;
                }
            }
            return false;
        }

        public static int Count<T>(this IEnumerable<T> source)
        {
            ICollection<T> collection = source as ICollection<T>;
            if (collection != null)
            {
                return collection.Count;
            }

            int count = 0;
            foreach (T element in source)
            {
                count++;
            }
            return count;
        }

        public static IEnumerable<T> Where<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            foreach (T element in source)
            {
                if (predicate(element))
                {
                    yield return element;
                }
            }
        }

        public static IEnumerable<TResult> Select<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            foreach (T element in source)
            {
                yield return selector(element);
            }
        }

        /// <summary>
        /// Every element that is not in second, in the order of source.
        /// </summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> source, IEnumerable<T> second)
        {
            HashSet<T> excluded = new HashSet<T>(second);
            foreach (T element in source)
            {
                if (!excluded.Contains(element))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Every element that is not equal to item, in the order of source.
        /// </summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> source, T item)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            foreach (T element in source)
            {
                if (!comparer.Equals(element, item))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Casts every element, e.g. the values of Enum.GetValues; a wrong type throws
        /// InvalidCastException when reached.
        /// </summary>
        public static IEnumerable<T> Cast<T>(this IEnumerable source)
        {
            foreach (object element in source)
            {
                yield return (T)element;
            }
        }

        public static T[] ToArray<T>(this IEnumerable<T> source)
        {
            return new List<T>(source).ToArray();
        }

        public static float Sum<T>(this IEnumerable<T> source, Func<T, float> selector)
        {
            float sum = 0f;
            foreach (T element in source)
            {
                sum += selector(element);
            }
            return sum;
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty sequence.
        /// </summary>
        public static float Min<T>(this IEnumerable<T> source, Func<T, float> selector)
        {
            bool hasValue = false;
            float min = 0f;
            foreach (T element in source)
            {
                float value = selector(element);
                if (!hasValue || value < min)
                {
                    min = value;
                    hasValue = true;
                }
            }

            if (!hasValue)
            {
                throw new InvalidOperationException("The sequence is empty.");
            }
            return min;
        }

        /// <summary>
        /// Sorts by ascending key; elements with equal keys keep their order (a stable sort).
        /// </summary>
        public static IEnumerable<T> NewOrderBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            List<T> elements = new List<T>(source);
            int[] indexes = new int[elements.Count];
            TKey[] keys = new TKey[elements.Count];
            for (int i = 0; i < elements.Count; i++)
            {
                indexes[i] = i;
                keys[i] = keySelector(elements[i]);
            }

            Comparer<TKey> comparer = Comparer<TKey>.Default;
            Array.Sort(indexes, (a, b) =>
            {
                int comparison = comparer.Compare(keys[a], keys[b]);
                return comparison != 0 ? comparison : a.CompareTo(b);
            });

            T[] sorted = new T[elements.Count];
            for (int i = 0; i < indexes.Length; i++)
            {
                sorted[i] = elements[indexes[i]];
            }
            return sorted;
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T element in source)
            {
                action(element);
            }
        }

        /// <summary>
        /// Runs action on each element in turn and stops right after the first element for which
        /// stopCondition is true. Nothing is read from source after that, so stopCondition may
        /// remove that element from a list being walked.
        /// </summary>
        public static void RepeatUntil<T>(this IEnumerable<T> source, Action<T> action, Func<T, bool> stopCondition)
        {
            foreach (T element in source)
            {
                action(element);
                if (stopCondition(element))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A Fisher-Yates pass in place: every order has the same chance, where a random comparer
        /// gives an uneven order and may make Sort throw.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }

        public static IEnumerable<T> Reverse<T>(this IEnumerable<T> source)
        {
            List<T> elements = new List<T>(source);
            for (int i = elements.Count - 1; i >= 0; i--)
            {
                yield return elements[i];
            }
        }
    }
}
