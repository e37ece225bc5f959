/*
 * Evaluates a comparison chosen at run time between two values of one IComparable type, by mapping
 * each EComparisonType case to a sign test on value1.CompareTo(value2).
 */
using System;

namespace Pankapu.Helper
{
  public class Comparison<T>
    where T : IComparable
  {
    public static bool Compare(T value1, EComparisonType comparison, T value2)
    {
      switch (comparison)
      {
        case EComparisonType.Lower:
          return (value1.CompareTo(value2) < 0);
        case EComparisonType.LowerEqual:
          return (value1.CompareTo(value2) <= 0);
        case EComparisonType.Equal:
          return (value1.CompareTo(value2) == 0);
        case EComparisonType.NotEqual:
          return (value1.CompareTo(value2) != 0);
        case EComparisonType.Higher:
          return (value1.CompareTo(value2) > 0);
        case EComparisonType.HigherEqual:
          return (value1.CompareTo(value2) >= 0);
        // An enum value with no matching case throws rather than returning false.
        default:
          throw new System.NotImplementedException();
      }
    }
  }
}
