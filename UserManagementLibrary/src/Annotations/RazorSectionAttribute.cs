using System;

namespace UserManagementLibrary.Annotations
{
  /// <summary>
  /// Razor attribute. Indicates that a parameter or a method is a Razor section.
  /// Use this attribute for custom wrappers similarly to <c>System.Web.WebPages.WebPageBase.RenderSection(string, bool)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method, Inherited = true)]
  public sealed class RazorSectionAttribute : Attribute
  {
  }
}
