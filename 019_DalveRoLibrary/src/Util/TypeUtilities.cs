/*
 * Builds a List at run time whose element type is the nearest class shared by all items' runtime
 * types, and fills it through reflected Add calls. The shared type comes from walking each type's
 * BaseType chain.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DalveRo.Library.Extension;

#endregion

namespace DalveRo.Library.Util {

  public class TypeUtilities  {
    public static IEnumerable CreateDynamicallyTypedList(IEnumerable source) {
      
      // The items are read twice, once to find their types and once to add them, so they are
      // copied only once here.
      var sourceList = source as object[] ?? source.Cast<object>().ToArray();
      
      Type commonBaseClass = GetCommonBaseClass(sourceList);

      var listType = typeof(List<>).MakeGenericType(commonBaseClass);
      var methodInfo = listType.GetMethod("Add");
      
      var constructorInfo = listType.GetConstructor(Type.EmptyTypes);
      if (constructorInfo != null)
        {
          var instance = constructorInfo.Invoke(null);
          foreach (var item in sourceList)
            methodInfo.Invoke(instance, new[] { item });
      
          return (IEnumerable)instance;
        }
      return new object[0];
      }

    public static Type GetCommonBaseClass(IEnumerable e) {
      var types = e.Cast<object>().Select(o => o.GetType()).ToArray();
      return GetCommonBaseClass(types);
      }

    public static Type GetCommonBaseClass(Type[] types) {
      // With no types the result is object, so an empty source gives an empty List<object>.
      if (types.Length == 0)
        return typeof(object);

      var baseType = types[0];
      for (var i = 1; i < types.Length; i++) {
        if (types[i].IsAssignableFrom(baseType)) {
          baseType = types[i];
        }
        else {
          // For Dog then Cat sharing the base Animal, Dog is walked up to Animal, which accepts
          // Cat.
          for ( ; baseType != null && !baseType.IsAssignableFrom(types[i]); baseType = baseType.BaseType)
            ;
      
        }
      }
      return baseType;
    }
  }
}
