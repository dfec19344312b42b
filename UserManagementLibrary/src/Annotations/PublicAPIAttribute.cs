using System;

namespace UserManagementLibrary.Annotations
{
  /// <summary>
  /// Indicates that the marked element could be extracted into a separate library with no usage code change,
  /// or could have stable binaries with a backward compatibility.
  /// 
  /// <para>
  /// Should be used by library authors for elements of the library's public API.
  /// Constructors and their attributes are considered to be "implicitly used" by their signatures.
  /// </para>
  /// </summary>
  [MeansImplicitUse]
  public sealed class PublicAPIAttribute : Attribute
  {
    /// <summary>
    /// Leave empty if the marked element is used for binaries compatibility.
    /// You may also specify a single comment string, or a Markdown-formmating comment.
    /// Please refer to ReSharper available HTML documentation for the format''s specification.
    /// </summary>
    public PublicAPIAttribute()
    {
    }

    /// <summary>
    /// Specify a single comment string, or a Markdown-formmating comment.
    /// Please refer to ReSharper available HTML documentation for the format''s specification.
    /// </summary>
    public PublicAPIAttribute(string comment)
    {
    }
  }
}
