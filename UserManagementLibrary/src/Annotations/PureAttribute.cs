using System;

namespace UserManagementLibrary.Annotations
{
  /// <summary>
  /// Indicates that the method does not make any observable state changes.
  /// The same as System.Diagnostics.Contracts.PureAttribute.
  /// 
  /// <para>
  /// The method is considered _not_ pure if it calls some other method
  /// with missing Pure attribute, or calls any virtual methods.
  /// </para>
  /// 
  /// <para>
  /// SEE: http://en.wikipedia.org/wiki/Pure_function
  /// </para>
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, Inherited = true)]
  public sealed class PureAttribute : Attribute
  {
  }
}
