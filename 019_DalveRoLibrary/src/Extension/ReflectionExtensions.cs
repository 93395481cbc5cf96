/*
 * Reads properties, string indexers and parameterless methods by name through reflection, casting
 * each result to the requested type. The string and boolean wrappers return null or false for a
 * null object. The generic members throw on a missing member or a result of the wrong type.
 */
using System.Dynamic;
using System.Reflection;

namespace DalveRo.Library.Extension
{
  public static class ReflectionExtensions
  {
    public static T GetValue<T>( this object obj, string name )
    {
      // A missing property makes GetProperty return null, so the chained GetValue throws
      // NullReferenceException.
      return (T) obj.GetType().GetProperty( name ).GetValue( obj, null );
    }

    public static T GetValueByIndex<T>( this object obj, string name )
    {
      var prop = obj.GetType().GetProperty( "Item", new[] { typeof( string ) } );
      // Only an indexer taking one string qualifies; without one, default(T) is returned instead
      // of throwing.
      return prop == null ? default( T ) : ( T ) prop.GetValue( obj, new object[] { name } );
    }

    public static T Invoke<T>( this object obj, string name )
    {
      return (T) obj.GetType().InvokeMember( name, BindingFlags.InvokeMethod, null, obj, null );
    }

    public static object Invoke( this object obj, string name, params object[] args )
    {
      return obj.GetType().InvokeMember( name, BindingFlags.InvokeMethod, null, obj, args );
    }


    public static string GetString( this object obj, string name )
    {
      return obj == null ? null : obj.GetValue<string>( name );
    }

    public static string GetStringByIndex( this object obj, string name )
    {
      return obj == null ? null : obj.GetValueByIndex<string>( name );
    }

    public static string ReturnString( this object obj, string name )
    {
      return obj == null ? null : obj.Invoke<string>( name );
    }

    public static bool ReturnBoolean( this object obj, string name )
    {
      return obj != null && obj.Invoke<bool>( name );
    }
  }
}
