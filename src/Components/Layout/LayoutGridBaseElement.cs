using UnityEngine;

namespace Assets.Scripts.Components.Layout
{
    /// <summary>
    /// Base pour les éléments de la grille.
    /// </summary>
    public abstract class LayoutGridBaseElement : MonoBehaviour
    {
        /// <summary>
        /// REF to the Handler.
        /// </summary>
        public LayoutGridHandler Handler;

        /// <summary>
        /// Force la mise à jour de l'élément.
        /// </summary>
        public abstract void Recalculate();

        /// <summary>
        /// Enregistre auprès du handleur.
        /// </summary>
        public abstract void RegisterToHandler();
    }
}
