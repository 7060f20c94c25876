using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.UI;

namespace Assets.Scripts.Components.Settings.Theme
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ScrollListElementThemeSelector : AbstractScrollListElementComponent<ThemeElement, ThemeSelectorComponent>
    {
        [SerializeField]
        private GameObject _selector = null;
        [SerializeField]
        private Text _label = null;
        private Sprite _preview = null;
        [SerializeField]
        private LayoutGridElement _gridElement = null;
        [SerializeField]
        private ThemeSelectorComponent _context = null;
        
        private void Start()
        {
            GetComponent<CustomButton>().OnSelected += this.Focused;
            GetComponent<CustomButton>().OnClick += OnClickThemeSelected;
        }

        private void OnClickThemeSelected(int obj)
        {
            // _context is assigned in Refresh from the list's DataContext, so a click before the
            // first Refresh uses the serialized reference.
            _context.Validate(this.Model);
        }
        
        public override void Focused()
        {
            this.ScrollListParent.DataContext.ChangeThemePreview(Model.Name, Model.Preview);
        }

        public override void Refresh()
        {
            // The grid cell is re-registered and its layout recalculated every time the entry is
            // rebound to a model.
            this._gridElement.RegisterToHandler();
            this._gridElement.Recalculate();
            
            _label.text = Model.Name;
            _preview = Model.Preview;
            // The context is taken from the parent list so that a click reaches the same selector
            // that built the list.
            _context = this.ScrollListParent.DataContext;
        }

        public override void Unfocused()
        {
        }
    }
}
