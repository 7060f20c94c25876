/*
 * Base for one editable attribute of a Media. Each subclass supplies its button type, name, logo
 * and visibility, reads the current value, and writes a new value back through SetValue, which
 * reports success as a bool.
 */
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
  public abstract class AbstractMediaOption
  {
    #region FIELDS

    protected Media _media;

    #endregion
    #region PROPERTIES

    public abstract EditMediaOptionButtonType ButtonType { get; }

    public abstract string Name { get; }

    public abstract object Value { get; }

    /// <summary>
    /// The default text form works only when Value is a string. Any other value type yields null
    /// unless the subclass overrides this property.
    /// </summary>
    public virtual string DisplayValue { get { return Value as string; } }

    #endregion
    #region CONSTRUCTOR

    public AbstractMediaOption(Media media)
    {
      _media = media;
    }

    #endregion
    #region ABSTRACT METHODS

    public abstract bool SetValue(object value);

    #endregion
    #region ABSTRCAT PROPERTIES

    public abstract string Logo { get; }

    public abstract bool IsVisible { get; }

    #endregion
  }
}
