/*
 * Displays one rip history entry: the rip time, the path, and a status sprite with a translated
 * message, plus a selector shown only while the entry is focused.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.NasStats
{
    public class RipsHistoryElement : AbstractScrollListElementComponent<RipsHistoryModel, RipsHistoryComponent>
    {
        [SerializeField] private Sprite _diskOnSprite;
        [SerializeField] private Sprite _diskOffSprite;
        [SerializeField] private Image _statusImage;
        [SerializeField] private GameObject _selector;
        [SerializeField] private Text _dateTimeText;
        [SerializeField] private Text _rippedTitleText;
        [SerializeField] private Text _statusText;
        
        public override void Focused()
        {
            _selector.SetActive(true);
        }

        public override void Refresh()
        {
            try
            {
                // Creating the culture can throw for an unrecognized language name; the empty
                // catch then leaves the date text as it was.
                var culture = System.Globalization.CultureInfo.CreateSpecificCulture(RvolutionBusiness.Instance.Settings.InterfaceLanguage);
                
                // Rebuilds the rip moment by subtracting the stored elapsed time from the local
                // clock.
                _dateTimeText.text = (DateTime.Now - Model.TimeSinceRipped).ToString(culture);
            }

            catch { }

            _rippedTitleText.text = Model.TitleRipped;

            // A null status becomes empty so ToLowerInvariant below does not throw; an empty
            // status shows the disk-off sprite.
            if (Model.Status == null)
            {
                Model.Status = "";
            }
            
            // Success in any letter case selects the disk-on sprite, while the key uses the status
            // as stored; for example, Success gives RipError.SuccessMessage.
            _statusImage.sprite = Model.Status.ToLowerInvariant() == "success" ? _diskOnSprite : _diskOffSprite;
            _statusText.text = LocalizationComponent.TranslateText("RipError." + Model.Status + "Message");
        }

        public override void Unfocused()
        {
            _selector.SetActive(false);
        }

        public void Select()
        {
            
        }
    }
}
