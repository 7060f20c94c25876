using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.Layout
{
    /// <summary>
    /// Runs in edit mode so registered elements follow handler resizes in the editor.
    /// </summary>
    [ExecuteInEditMode]
    public class LayoutGridHandler : UIBehaviour
    {
        /// <summary>
        /// Compte le nombre d'élements sur l'axe horizontal. 
        /// </summary>
        public int HorizontalCells;

        /// <summary>
        /// Compte le nombre d'éléments sur l'axe vertical.
        /// </summary>
        public int VerticalCells;

        /// <summary>
        /// Fires when layout changed.
        /// </summary>
        public event Action LayoutChanged;

        /// <summary>
        /// Element mis dans la grille.
        /// </summary>
        // ReSharper disable once CollectionNeverUpdated.Global
        public List<LayoutGridBaseElement> RegisteredElements;
        
        protected override void Start()
        {
            if (RegisteredElements == null)
            {
                return;
            }

            // Null entries are skipped because destroyed elements stay in the serialized list.
            foreach (LayoutGridBaseElement registered in RegisteredElements)
            {
                if (registered == null)
                {
                    continue;
                }

                registered.Recalculate();
            }
        }

        /// <summary>
        /// Unity calls this whenever the rect resizes, so the whole grid follows.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            RecalculateElements();
        }

        public void RecalculateElements()
        {
            // Unlike Start this does not check for a null list.
            foreach (LayoutGridBaseElement registered in RegisteredElements)
            {
                if (registered == null)
                {
                    continue;
                }

                registered.Recalculate();
                // An element that is also a handler passes the update to its own grid after
                // resizing itself.
                LayoutGridHandler handler = registered.GetComponent<LayoutGridHandler>();
                if (handler != null)
                {
                    handler.RecalculateElements();
                }
            }
        }

        /// <summary>
        /// Enlève tous les éléments enregistrés.
        /// </summary>
        public void UnregisterAll()
        {
            // A new list replaces the old one, so references held elsewhere keep the old entries.
            RegisteredElements = new List<LayoutGridBaseElement>();
        }
    }
}
