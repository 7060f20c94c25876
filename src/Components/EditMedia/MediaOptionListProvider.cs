/*
 * Adapts a choices media option to the choices popup: Prepare, called from the popup's own
 * Prepare, fills the popup with the option's choice keys as the displayed strings.
 */
namespace Assets.Scripts.Components.EditMedia
{
	using Assets.Scripts.Business.EditMediaOptions;
	using System.Collections.Generic;


    public class MediaOptionListProvider : IChoiceListProvider
	{
		OutlinedEditMediaChoicesPopupComponent _editMediaChoicesPopup;
		IChoicesMediaOption _mediaOption;

		public MediaOptionListProvider(OutlinedEditMediaChoicesPopupComponent editMediaChoicesPopup, IChoicesMediaOption mediaOption) 
		{
			_editMediaChoicesPopup = editMediaChoicesPopup;
			_mediaOption = mediaOption;
		}
		public void Prepare()
		{
			_editMediaChoicesPopup.Fill(new List<string>(_mediaOption.GetChoices().Keys));
		}
	}
}
