using System;

namespace UserManagementLibrary.Annotations
{
  /// <summary>
  /// Indicates that the delegate or lambda expression is not "captured", i.e. it is used only in a scope of the method call it is passed to.
  /// 
  /// <para>
  /// 1. Such a delegate parameter is invoked before the method exits, skipping any other interactions with the delegate.
  /// Typical use case is "accumulating" and "transforming" delegates, e.g. Select.
  /// </para>
  /// <para>
  /// 2. Obviously, also used when a delegate is immediately invoked and no interactions after the call
  /// are performed, even in cases like Parallel.For, Task.Run and AppDomain.DoCallBack.
  /// </para>
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
  public sealed class InstantHandleAttribute
    : Attribute
  {
  }
}
