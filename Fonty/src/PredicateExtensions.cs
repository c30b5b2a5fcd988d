/*
 * Combines predicates: Or accepts when any predicate does, And only when all do. Both stop at the
 * first result that decides; with no predicates, Or returns false and And returns true.
 */
using System;

namespace ELLARIO.Fonty
{
  public static class PredicateExtensions
  {
    public static Predicate<T> Or<T>(params Predicate<T>[] predicates)
    {
      return item => {
        foreach (var predicate in predicates)
        {
          if (predicate(item)) return true;
        }
        return false;
      };
    }
    public static Predicate<T> And<T>(params Predicate<T>[] predicates)
    {
      return item => {
        foreach (var predicate in predicates)
        {
          if (!predicate(item)) return false;
        }
        return true;
      };
    }
  }
}
