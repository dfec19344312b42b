using System;

namespace UserManagementLibrary.Annotations
{
  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC action.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcActionAttribute : Attribute
  {
    /// <summary>
    /// Parameterless form leaves AnonymousProperty null; the target itself is taken as the action.
    /// </summary>
    public AspMvcActionAttribute()
    {
    }

    /// <summary>
    /// The given name is kept as AnonymousProperty, for the anonymous-object property that holds
    /// the action name.
    /// </summary>
    public AspMvcActionAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    /// <summary>
    /// Set only by the constructor; marked used implicitly because only tooling reads it.
    /// </summary>
    [UsedImplicitly]
    public string AnonymousProperty { get; private set; }
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC Area.
  /// Use this attribute for custom wrappers similarly to <c>Html.ActionLink(..., string areaName)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcAreaAttribute : PathReferenceAttribute
  {
    /// <summary>
    /// Marked used implicitly so the parameterless form is not flagged as unused.
    /// </summary>
    [UsedImplicitly]
    public AspMvcAreaAttribute()
    {
    }

    /// <summary>
    /// The given name is kept as AnonymousProperty, naming the anonymous-object property that holds
    /// the area.
    /// </summary>
    public AspMvcAreaAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    /// <summary>
    /// Null when the parameterless constructor was used; set only by the constructor.
    /// </summary>
    [UsedImplicitly]
    public string AnonymousProperty { get; private set; }
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC Controller.
  /// Use this attribute for custom wrappers similarly to <c>Html.ActionLink(..., string controllerName)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcControllerAttribute : Attribute
  {
    /// <summary>
    /// Parameterless form leaves AnonymousProperty null; the target itself is taken as the
    /// controller.
    /// </summary>
    public AspMvcControllerAttribute()
    {
    }

    /// <summary>
    /// The given name is kept as AnonymousProperty, naming the anonymous-object property that holds
    /// the controller.
    /// </summary>
    public AspMvcControllerAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    /// <summary>
    /// Set only by the constructor; read by tooling, hence marked used implicitly.
    /// </summary>
    [UsedImplicitly]
    public string AnonymousProperty { get; private set; }
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC Master.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcMasterAttribute : Attribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC model type. Use this attribute for custom wrappers similarly to <c>Html.ActionLink(..., Type controllerType)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcModelTypeAttribute : Attribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC partial view. Use this attribute for custom wrappers similarly to <c>Html.RenderPartial(string partialViewName)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Allows disabling all inspections in MVC views within a class or a method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public sealed class AspMvcSupressViewErrorAttribute : Attribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC display template. Use this attribute for custom wrappers similarly to <c>Html.DisplayForModel(string templateName)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcDisplayTemplateAttribute : Attribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC editor template. Use this attribute for custom wrappers similarly to <c>Html.EditorForModel(string templateName)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcEditorTemplateAttribute : Attribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that a parameter is an MVC view. Use this attribute for custom wrappers similarly to <c>Html.RenderView(string viewName)</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcViewAttribute : PathReferenceAttribute
  {
  }

  /// <summary>
  /// ASP.NET MVC attribute. Indicates that the value of *this* property is an MVC action. Use this attribute for action names wrappers just like tag helpers do: <c>&lt;Foo asp.action="BarAction"&gt;</c>
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
  public sealed class AspMvcActionSelectorAttribute : Attribute
  {
  }
}
