using System.Collections.Generic;
using Assets.Scripts.Components.EditMedia;

namespace Assets.Scripts.Business.EditMediaOptions
{
    /// <summary>
    /// A media option whose value is picked from a fixed list.
    /// </summary>
    public interface IChoicesMediaOption
    {
        /// <summary>
        /// The choices by their shown name; the popup lists the names in this order.
        /// </summary>
        Dictionary<string, TechnicalLogo> GetChoices();
    }
}
