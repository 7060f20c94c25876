/*
 * Builds a popup where a column of category buttons drives a grid of header buttons, and reports
 * the chosen header through OnSelect. Start fills a fixed table that maps each category to its
 * headers. It then creates the category buttons and clicks the first one, whose handler calls
 * LoadHeadersButtons to fill, reuse or hide header buttons laid out five per row. Category and
 * header buttons share explicit Unity navigation links, which are rebuilt each time a category is
 * loaded, so arrow keys wrap between categories and move across the grid. Selecting a header shows
 * its themed preview sprite, and clicking one invokes OnSelect and destroys the popup, which ends
 * WaitForClose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Theme;
using Assets.Scripts.UI;
using Rvolution.Api.Common;
using UnityEngine;
using UnityEngine.UI;
using Navigation = UnityEngine.UI.Navigation;

public class TopBannerPopupComponent : MonoBehaviour
{
	/// <summary>
	/// Which navigation link SetNavigation writes on its source button.
	/// </summary>
	private enum Direction
	{
		Up,
		Left,
		Down,
		Right
	}
	
	[SerializeField] 
	private Image _previewImage;

	[SerializeField]
	private RectTransform _categoryPanel;

	[SerializeField]
	private RectTransform _headersPanel;

	[SerializeField]
	private GridElement _categoryPanelGridElement;

	[SerializeField]
	private GridElement _headersPanelGridElement;

	[SerializeField]
	private GameObject _buttonTemplate;

	/// <summary>
	/// Headers per grid row. All row and column math in this class divides by this value or takes
	/// the remainder, and it also sets where each category's Right link lands: category i points at
	/// header i * 5.
	/// </summary>
	private int _columnsCount = 5;
	private int _rowsCount = 9;

	/// <summary>
	/// The highlighted category button. The header Left links and the header click handler both
	/// read it, so it must be set before LoadHeadersButtons runs, which the category click handler
	/// does.
	/// </summary>
	private CustomButton _selectedCategory;

	/// <summary>
	/// The last header to receive selection. SelectBanner reads its label, so it stays null until a
	/// header has been selected.
	/// </summary>
	private CustomButton _selectedHeader;
	
	/// <summary>
	/// Category buttons in creation order; the header click handler uses a button's position here
	/// as an index into _categories.
	/// </summary>
	private List<CustomButton> _categoryElements;
	/// <summary>
	/// Pool of header buttons that grows to the largest category loaded and is reused across
	/// categories; entries past the current category's count are hidden, not destroyed.
	/// </summary>
	private List<CustomButton> _headerElements;
	
	/// <summary>
	/// Receives the chosen header as the enum member's name from a header click, or as the button
	/// label from SelectBanner.
	/// </summary>
	public Action<string> OnSelect;
	/// <summary>
	/// Set by OnDestroy; WaitForClose polls it.
	/// </summary>
	private bool _isDisposed = false;
	private List<string> _categories;
	/// <summary>
	/// Maps a category name to the headers shown for it, in grid order; the keys are the same
	/// strings as in _categories.
	/// </summary>
	private Dictionary<string, AdditionalItemType[]> _headers;
	/// <summary>
	/// The running preview-load coroutine, kept so a newer header selection can stop it first.
	/// </summary>
	private Coroutine _loadingImageCoroutine;

	private void Start()
	{

		// The table must exist first, because the category buttons are made from its keys and the
		// first automatic click reads it.
		InitDictionaries();
		InitCategoriesPanel();
	}

	public void InitDictionaries()
	{
		// Indexed by the category index passed to LoadHeadersButtons and by the header click
		// handler to find a key in _headers.
		_categories = new List<string> { "4K UHD", "Blu-ray", "DVD", "Formats", "Franchises", "Streaming", "Studios", "Various", "Versions" };

		_headers = new Dictionary<string, AdditionalItemType[]>();

		// Each array is in grid order: entry n is placed at row n / 5, column n % 5.
		_headers.Add("4K UHD", new []{ (AdditionalItemType)293, (AdditionalItemType)3, (AdditionalItemType)4, (AdditionalItemType)5, (AdditionalItemType)6, (AdditionalItemType)7, (AdditionalItemType)8, (AdditionalItemType)9, (AdditionalItemType)10, (AdditionalItemType)11,
			(AdditionalItemType)12, (AdditionalItemType)13, (AdditionalItemType)14, (AdditionalItemType)15, (AdditionalItemType)16, (AdditionalItemType)17, (AdditionalItemType)18, (AdditionalItemType)19, (AdditionalItemType)20, (AdditionalItemType)21,
			(AdditionalItemType)22, (AdditionalItemType)23, (AdditionalItemType)24, (AdditionalItemType)25, (AdditionalItemType)26, (AdditionalItemType)27, (AdditionalItemType)28, (AdditionalItemType)29, (AdditionalItemType)30, (AdditionalItemType)31,
			(AdditionalItemType)32, (AdditionalItemType)33, (AdditionalItemType)34, (AdditionalItemType)35, (AdditionalItemType)36, (AdditionalItemType)37, (AdditionalItemType)38, (AdditionalItemType)39, (AdditionalItemType)40, (AdditionalItemType)41,
			(AdditionalItemType)42, (AdditionalItemType)43, (AdditionalItemType)44, (AdditionalItemType)45, (AdditionalItemType)46
		});
		
		_headers.Add("Blu-ray", new []{ (AdditionalItemType)294, (AdditionalItemType)295, (AdditionalItemType)339, (AdditionalItemType)340, (AdditionalItemType)47, (AdditionalItemType)48, (AdditionalItemType)337, (AdditionalItemType)338, (AdditionalItemType)296, (AdditionalItemType)49,
			(AdditionalItemType)50, (AdditionalItemType)51, (AdditionalItemType)52, (AdditionalItemType)53, (AdditionalItemType)54, (AdditionalItemType)55, (AdditionalItemType)341, (AdditionalItemType)56, (AdditionalItemType)57, (AdditionalItemType)58,
			(AdditionalItemType)59, (AdditionalItemType)60, (AdditionalItemType)61, (AdditionalItemType)62, (AdditionalItemType)342, (AdditionalItemType)63, (AdditionalItemType)64, (AdditionalItemType)343, (AdditionalItemType)65, (AdditionalItemType)66,
			(AdditionalItemType)344, (AdditionalItemType)345, (AdditionalItemType)346, (AdditionalItemType)347, (AdditionalItemType)348, (AdditionalItemType)349, (AdditionalItemType)297, (AdditionalItemType)67, (AdditionalItemType)68, (AdditionalItemType)69,
			(AdditionalItemType)298, (AdditionalItemType)299, (AdditionalItemType)300, (AdditionalItemType)301, (AdditionalItemType)302
		});

		_headers.Add("DVD", new[] { (AdditionalItemType)303, (AdditionalItemType)304, (AdditionalItemType)350, (AdditionalItemType)351, (AdditionalItemType)352, (AdditionalItemType)353, (AdditionalItemType)70, (AdditionalItemType)71, (AdditionalItemType)72, (AdditionalItemType)73,
			(AdditionalItemType)74, (AdditionalItemType)75, (AdditionalItemType)76, (AdditionalItemType)354, (AdditionalItemType)355, (AdditionalItemType)356, (AdditionalItemType)77, (AdditionalItemType)78, (AdditionalItemType)357, (AdditionalItemType)358,
			(AdditionalItemType)359, (AdditionalItemType)360, (AdditionalItemType)361, (AdditionalItemType)79, (AdditionalItemType)362, (AdditionalItemType)363, (AdditionalItemType)305, (AdditionalItemType)306, (AdditionalItemType)307, (AdditionalItemType)308,
			(AdditionalItemType)309, (AdditionalItemType)80, (AdditionalItemType)81, (AdditionalItemType)82, (AdditionalItemType)364, (AdditionalItemType)83, (AdditionalItemType)84, (AdditionalItemType)85, (AdditionalItemType)365, (AdditionalItemType)366
		});

		_headers.Add("Formats", new[] { (AdditionalItemType)86, (AdditionalItemType)87, (AdditionalItemType)310, (AdditionalItemType)88, (AdditionalItemType)89, (AdditionalItemType)311, (AdditionalItemType)312, (AdditionalItemType)313, (AdditionalItemType)314, (AdditionalItemType)315,
			(AdditionalItemType)90, (AdditionalItemType)316, (AdditionalItemType)317, (AdditionalItemType)91, (AdditionalItemType)92, (AdditionalItemType)318, (AdditionalItemType)93, (AdditionalItemType)94, (AdditionalItemType)95, (AdditionalItemType)96,
			(AdditionalItemType)97, (AdditionalItemType)98, (AdditionalItemType)99, (AdditionalItemType)100, (AdditionalItemType)101, (AdditionalItemType)102, (AdditionalItemType)103, (AdditionalItemType)104, (AdditionalItemType)105, (AdditionalItemType)106,
			(AdditionalItemType)319, (AdditionalItemType)107, (AdditionalItemType)108, (AdditionalItemType)320, (AdditionalItemType)321, (AdditionalItemType)322, (AdditionalItemType)323, (AdditionalItemType)109, (AdditionalItemType)324, (AdditionalItemType)110,
			(AdditionalItemType)325, (AdditionalItemType)326, (AdditionalItemType)327, (AdditionalItemType)111, (AdditionalItemType)328
		});

		_headers.Add("Franchises", new[] { (AdditionalItemType)112, (AdditionalItemType)113, (AdditionalItemType)114, (AdditionalItemType)115, (AdditionalItemType)116, (AdditionalItemType)117, (AdditionalItemType)118, (AdditionalItemType)119, (AdditionalItemType)120, (AdditionalItemType)121,
			(AdditionalItemType)122, (AdditionalItemType)123, (AdditionalItemType)124, (AdditionalItemType)125, (AdditionalItemType)126, (AdditionalItemType)127, (AdditionalItemType)128, (AdditionalItemType)129, (AdditionalItemType)130, (AdditionalItemType)131,
			(AdditionalItemType)132, (AdditionalItemType)133, (AdditionalItemType)134, (AdditionalItemType)135, (AdditionalItemType)136, (AdditionalItemType)137, (AdditionalItemType)138, (AdditionalItemType)139, (AdditionalItemType)140, (AdditionalItemType)141,
			(AdditionalItemType)142, (AdditionalItemType)143, (AdditionalItemType)144, (AdditionalItemType)145, (AdditionalItemType)146, (AdditionalItemType)147, (AdditionalItemType)148, (AdditionalItemType)149, (AdditionalItemType)150, (AdditionalItemType)151,
			(AdditionalItemType)152, (AdditionalItemType)153, (AdditionalItemType)154, (AdditionalItemType)155, (AdditionalItemType)156
		});

		_headers.Add("Streaming", new[] { (AdditionalItemType)367, (AdditionalItemType)368, (AdditionalItemType)157, (AdditionalItemType)158, (AdditionalItemType)159, (AdditionalItemType)160, (AdditionalItemType)161, (AdditionalItemType)162, (AdditionalItemType)163, (AdditionalItemType)164,
			(AdditionalItemType)165, (AdditionalItemType)166, (AdditionalItemType)167, (AdditionalItemType)168, (AdditionalItemType)369, (AdditionalItemType)169, (AdditionalItemType)170, (AdditionalItemType)171, (AdditionalItemType)172, (AdditionalItemType)173,
			(AdditionalItemType)174, (AdditionalItemType)175, (AdditionalItemType)176, (AdditionalItemType)177, (AdditionalItemType)178, (AdditionalItemType)179, (AdditionalItemType)370, (AdditionalItemType)371, (AdditionalItemType)372, (AdditionalItemType)373,
			(AdditionalItemType)374, (AdditionalItemType)375, (AdditionalItemType)376, (AdditionalItemType)180, (AdditionalItemType)181
		});

		_headers.Add("Studios", new[] { (AdditionalItemType)182, (AdditionalItemType)183, (AdditionalItemType)184, (AdditionalItemType)185, (AdditionalItemType)186, (AdditionalItemType)187, (AdditionalItemType)188, (AdditionalItemType)189, (AdditionalItemType)190, (AdditionalItemType)191,
			(AdditionalItemType)192, (AdditionalItemType)193, (AdditionalItemType)194, (AdditionalItemType)195, (AdditionalItemType)196, (AdditionalItemType)197, (AdditionalItemType)198, (AdditionalItemType)199, (AdditionalItemType)200, (AdditionalItemType)201,
			(AdditionalItemType)202, (AdditionalItemType)203, (AdditionalItemType)204, (AdditionalItemType)205, (AdditionalItemType)206, (AdditionalItemType)207, (AdditionalItemType)208, (AdditionalItemType)209, (AdditionalItemType)210, (AdditionalItemType)211,
			(AdditionalItemType)212, (AdditionalItemType)213, (AdditionalItemType)214, (AdditionalItemType)215, (AdditionalItemType)216, (AdditionalItemType)217, (AdditionalItemType)218, (AdditionalItemType)219, (AdditionalItemType)220, (AdditionalItemType)221,
			(AdditionalItemType)222, (AdditionalItemType)223, (AdditionalItemType)224, (AdditionalItemType)225, (AdditionalItemType)226
		});

		_headers.Add("Various", new[] { (AdditionalItemType)227, (AdditionalItemType)228, (AdditionalItemType)229, (AdditionalItemType)230, (AdditionalItemType)231, (AdditionalItemType)232, (AdditionalItemType)233, (AdditionalItemType)234, (AdditionalItemType)235, (AdditionalItemType)236,
			(AdditionalItemType)237, (AdditionalItemType)238, (AdditionalItemType)239, (AdditionalItemType)240, (AdditionalItemType)241, (AdditionalItemType)242, (AdditionalItemType)243, (AdditionalItemType)244, (AdditionalItemType)245, (AdditionalItemType)246,
			(AdditionalItemType)329, (AdditionalItemType)330, (AdditionalItemType)331, (AdditionalItemType)332, (AdditionalItemType)333, (AdditionalItemType)247, (AdditionalItemType)248, (AdditionalItemType)249, (AdditionalItemType)250, (AdditionalItemType)251,
			(AdditionalItemType)252, (AdditionalItemType)253, (AdditionalItemType)254, (AdditionalItemType)255, (AdditionalItemType)256, (AdditionalItemType)257, (AdditionalItemType)258, (AdditionalItemType)259, (AdditionalItemType)260, (AdditionalItemType)334,
			(AdditionalItemType)335, (AdditionalItemType)336, (AdditionalItemType)261, (AdditionalItemType)262, (AdditionalItemType)263
		});

		_headers.Add("Versions", new[] { (AdditionalItemType)377, (AdditionalItemType)378, (AdditionalItemType)379, (AdditionalItemType)380, (AdditionalItemType)381, (AdditionalItemType)382, (AdditionalItemType)383, (AdditionalItemType)384, (AdditionalItemType)385, (AdditionalItemType)386,
			(AdditionalItemType)264, (AdditionalItemType)387, (AdditionalItemType)265, (AdditionalItemType)266, (AdditionalItemType)267, (AdditionalItemType)268, (AdditionalItemType)269, (AdditionalItemType)270, (AdditionalItemType)271, (AdditionalItemType)388,
			(AdditionalItemType)389, (AdditionalItemType)272, (AdditionalItemType)273, (AdditionalItemType)390, (AdditionalItemType)274, (AdditionalItemType)275, (AdditionalItemType)276, (AdditionalItemType)277, (AdditionalItemType)278, (AdditionalItemType)279,
			(AdditionalItemType)280, (AdditionalItemType)391, (AdditionalItemType)281, (AdditionalItemType)282, (AdditionalItemType)392, (AdditionalItemType)283, (AdditionalItemType)284, (AdditionalItemType)285, (AdditionalItemType)286, (AdditionalItemType)287,
			(AdditionalItemType)288, (AdditionalItemType)289, (AdditionalItemType)290, (AdditionalItemType)291, (AdditionalItemType)292
		});
	}

	//init row 0
	public void InitCategoriesPanel()
	{
		// Recreated on each call. InstanciateCategoryButton reads the previous button from this
		// list, so each button must be added before the next one is made.
		_categoryElements = new List<CustomButton>();
		int index = 0;
		foreach (var kvp in _headers)
		{
			var button = InstanciateCategoryButton(index, kvp.Key);
			_categoryElements.Add(button);
			index++;
		}
		
		// Wrap vertical navigation: the first button's Up goes to the last button and the last
		// button's Down goes to the first. With an empty table index stays 0, and these lookups at
		// -1 throw.
		SetNavigation(Direction.Up, _categoryElements[0], _categoryElements[index-1]);
		SetNavigation(Direction.Down, _categoryElements[index-1], _categoryElements[0]);

		//load by default the first category
		_categoryElements[0].gameObject.GetComponent<CustomButton>().Click();
	}

	private CustomButton InstanciateCategoryButton(int index, string categoryName)
	{
		// Each category button is a copy of the shared template, parented under the category panel
		// and sized from that panel's grid element.
		var buttonGameObject = Instantiate(_buttonTemplate, _categoryPanel.transform);
			
		var categoryCustomButtonComp = buttonGameObject.GetComponent<CustomButton>();
		var categoryButtonComp = buttonGameObject.GetComponent<TopBannerButtonComponent>();
		buttonGameObject.name = categoryName + "Button";
		var gridElement = buttonGameObject.GetComponent<GridElement>();
		gridElement.Parent = _categoryPanel;
		gridElement.ScaleOnly = true;
		gridElement.HorizontalCells = _categoryPanelGridElement.RelativeSize.x;
		gridElement.VerticalCells = _categoryPanelGridElement.RelativeSize.y;
		gridElement.Recalculate();
			
		// Builds the localization key from the category name: "Blu-ray" becomes "Bluray", and "4K
		// UHD" becomes "4KUHD" and then "_4KUHD" because it starts with a digit, giving
		// "TopBannerPopup._4KUHD".
		string langCode = categoryName.Replace(" ", "").Replace("-", "");
		if(char.IsDigit(langCode.First()))
		{
			langCode = "_" + langCode;
		}
		var font = Resources.Load<Font>("Fonts/OpenSans-SemiBold");
		categoryCustomButtonComp.SetFont(font);
		categoryCustomButtonComp.SetText(LocalizationComponent.TranslateText("TopBannerPopup." + langCode));
		categoryCustomButtonComp.SetIndex(index);
			
		// Click handler: un-highlight the previous category unless it is this one, highlight this
		// one, record it as selected, then rebuild the header grid for k. The selection must be
		// recorded before LoadHeadersButtons, which reads it for navigation.
		categoryCustomButtonComp.OnClick += (int k) =>
		{
			if (_selectedCategory != null && _selectedCategory != categoryCustomButtonComp)
			{
				_selectedCategory.GetComponent<TopBannerButtonComponent>().ChangeBackgroundStatus(false);
			}
				
			categoryButtonComp.ChangeBackgroundStatus(true);
			_selectedCategory = categoryCustomButtonComp;

			LoadHeadersButtons(k);
		};

		// Moving focus onto a category hides the header preview image; selecting a header turns it
		// on again.
		categoryButtonComp.OnSelected = () =>
		{
			_previewImage.enabled = false;
		};
			
		//init nav
		var navigation = categoryCustomButtonComp.navigation;
		// Navigation is a struct copy, so the edits below only take effect once it is assigned
		// back at the end.
		navigation.mode = Navigation.Mode.Explicit;
			
		buttonGameObject.SetActive(true);
		// Link to the previous button in both directions, this one's Up and the previous one's
		// Down; the first button gets its wrap links from InitCategoriesPanel.
		if (index != 0)
		{
			navigation.selectOnUp = _categoryElements[index-1];
			SetNavigation(Direction.Down, _categoryElements[index-1], categoryCustomButtonComp);
		}

		categoryCustomButtonComp.navigation = navigation;

		return categoryCustomButtonComp;
	}

	//init other rows
	public void LoadHeadersButtons(int categoryIndex)
	{
		// The pool is created once and kept, so buttons built for an earlier category are reused.
		if (_headerElements == null)
		{
			_headerElements = new List<CustomButton>();
		}
		var index = 0;
		
		// The category index is resolved through _categories to get the header list.
		AdditionalItemType[] headerList = _headers[_categories[categoryIndex]];
		foreach (AdditionalItemType header in headerList)
		{
			//get or instantiate button
			var headerButtonComp = GetHeaderButtonComponentAtIndex(index);
			
			// Values come first, then navigation; InitButtonNavigation links only to lower
			// indices, which are already set up in this pass.
			InitButtonValues(headerButtonComp, index, header);	
			InitButtonNavigation(headerButtonComp, index);	
			
			//first headerbutton navigation right on selectedcategory
			if (index == 0)
			{
				SetNavigation(Direction.Right, _selectedCategory, headerButtonComp);
			}

			index++;
		}
		
		//navigation right for each category button, displays the first lines only
		for (int i = 0; i < _categoryElements.Count; i++)
		{
			// Category row i points Right at the first header of grid row i. With the 35 Streaming
			// headers, rows 0 to 6 exist, so categories 0 to 6 land on headers 0, 5, …, 30.
			int indexHeader = i * _columnsCount;
			int count = _headers[_categories[categoryIndex]].Length;
			//button index is not out of range, we display on the first header of the line
			if ( count > indexHeader)
			{
				SetNavigation(Direction.Right, _categoryElements[i], _headerElements[indexHeader]);
			}
			//button index is out of range, we display on the last header of the category line
			else if (count > 0)
			{
				// Category rows past the grid's last row jump to the first header of the last row.
				// With 35 headers, category 7 gives 35 - (34 % 5) - 1 = 30; with 40 headers it
				// gives 40 - 4 - 1 = 35.
				SetNavigation(Direction.Right, _categoryElements[i], _headerElements[count - (count - 1) % _columnsCount - 1]);
			}
		}

		// Index now equals the header count, so every pooled button beyond the current category is
		// hidden.
		ClearHeadersFromIndex(index);
		
	}
	
	private void ClearHeadersFromIndex(int index)
	{
		//if nothng to clear, return
		if (index >= _headerElements.Count)
		{
			return;
		}
		
		//deactivate the still here headers
		foreach (var headerButtonComp in _headerElements.GetRange(index, _headerElements.Count - index))
		{
			headerButtonComp.gameObject.SetActive(false);
		}
	}

	private CustomButton GetHeaderButtonComponentAtIndex(int index)
	{
		CustomButton headerButtonComp = null;
		
		//if already instantiated at index
		if (index < _headerElements.Count)
		{
			headerButtonComp = _headerElements[index];
		}
		//else instantiate
		else
		{
			var headerObject = Instantiate(_buttonTemplate, _headersPanel.transform);
			headerButtonComp = headerObject.GetComponent<CustomButton>();
			var gridElement = headerObject.GetComponent<GridElement>();
			gridElement.Parent = _headersPanel;
			// Grid placement comes from the index. Header 7 sits at column 7 % 5 = 2 and row 7 / 5
			// = 1, which gives RelativePosition (8, 2) with 4 horizontal and 2 vertical units per
			// step.
			gridElement.RelativePosition.x = (index % _columnsCount) * 4;
			gridElement.RelativePosition.y = (index / _columnsCount) * 2;
			gridElement.HorizontalCells = _headersPanelGridElement.RelativeSize.x;
			gridElement.VerticalCells = _headersPanelGridElement.RelativeSize.y;
			gridElement.Recalculate();
			
			// Appended at the end, so its list position equals index.
			_headerElements.Add(headerButtonComp);
		}

		return headerButtonComp;
	}

	
	/// <summary>
	/// Sets the header's Left and Up links and the matching Right and Down links on its neighbours,
	/// which must already exist at lower indices.
	/// </summary>
	private void InitButtonNavigation(CustomButton headerButtonComp, int index)
	{
		var navigation = headerButtonComp.navigation;
		navigation.mode = Navigation.Mode.Explicit;
		//1st column of the current line
		if (index % _columnsCount == 0)
		{ 
			navigation.selectOnLeft = _selectedCategory;
		}
		else
		{
			navigation.selectOnLeft = _headerElements[index - 1];
			SetNavigation(Direction.Right, _headerElements[index-1], headerButtonComp);
		}

		//first row
		if (index < _columnsCount)//up
		{
			navigation.selectOnUp = null;
		}
		else
		{
			navigation.selectOnUp = _headerElements[index - _columnsCount];
			SetNavigation(Direction.Down, _headerElements[index - _columnsCount], headerButtonComp);
		}

		headerButtonComp.navigation = navigation;
	}

	/// <summary>
	/// Navigation is a struct, so a change takes effect only by reading it, editing one direction
	/// and writing it back to the source.
	/// </summary>
	private void SetNavigation(Direction direction, Selectable source, Selectable destination)
	{
		var navigation = source.navigation;
		switch (direction)
		{
			case Direction.Up:
				navigation.selectOnUp = destination;
				break;
			case Direction.Left:
				navigation.selectOnLeft = destination;
				break;
			case Direction.Down:
				navigation.selectOnDown = destination;
				break;
			case Direction.Right:
				navigation.selectOnRight = destination;
				break;
		}
		source.navigation = navigation;
	}
	
	private void InitButtonValues(CustomButton headerButtonComp, int index, AdditionalItemType header)
	{
		// Looks up the display data by the enum member's name; the dictionary lookup throws if
		// that name is not a key.
		TechnicalLogo logo = MediaDictionary.AdditionalItemTypeList[header.ToString()];
			
		headerButtonComp.SetText(logo.DisplayName);
		headerButtonComp.SetIndex(index);
		// Selecting a header shows the preview, records the header for SelectBanner, and restarts
		// the preview load, stopping any earlier one.
		headerButtonComp.GetComponent<TopBannerButtonComponent>().OnSelected = () =>
		{
			_previewImage.enabled = true;
			_selectedHeader = headerButtonComp;
			if (_loadingImageCoroutine != null)
			{
				StopCoroutine(_loadingImageCoroutine);
			}

			_loadingImageCoroutine = StartCoroutine(LoadHeaderImage(logo));
		};
		//onClick event handling
		// A reused button drops the handler its earlier category added, so one click sends one
		// selection.
		headerButtonComp.ResetOnClick();
		headerButtonComp.OnClick += (int headerIndex) =>
		{
			// The category is found from the selected button's position, and headerIndex indexes
			// that category's header array, so the value sent is the enum name of the clicked
			// header.
			int categoryIndex = _categoryElements.IndexOf(_selectedCategory);
			string categoryKey = _categories[categoryIndex];
			OnSelect?.Invoke(_headers[categoryKey][headerIndex].ToString());
			// Destroying the popup runs OnDestroy, which lets WaitForClose finish.
			Destroy(gameObject);
		};
		
		//display the button
		headerButtonComp.gameObject.SetActive(true);

	}

	/// <summary>
	/// Fetches the themed sprite by the logo's sprite name under the headers theme folder and shows
	/// it, finishing in the same step it starts.
	/// </summary>
	private IEnumerator LoadHeaderImage(TechnicalLogo logo)
	{
		var sprite = RvolutionVideoThemeManager.GetThemedSprite("component/Themes/Headers/" + logo.SpriteName);
		_previewImage.sprite = sprite;
		yield break;
	}

	public void Init(AdditionalItemType additionalItem)
	{
	}

	/// <summary>
	/// Sends the first Text found under the last selected header, then calls FocusOut on this
	/// object's ViewComponent; a header must have been selected first.
	/// </summary>
	public void SelectBanner()
	{
		OnSelect?.Invoke(_selectedHeader.GetComponentsInChildren<Text>()[0].text);
		
		gameObject.GetComponent<ViewComponent>().FocusOut();
	}

	/// <summary>
	/// Marks the popup as gone so WaitForClose can finish.
	/// </summary>
	private void OnDestroy()
	{
		_isDisposed = true;
	}

	/// <summary>
	/// Yields one frame at a time until the popup is destroyed, so a caller's coroutine can wait
	/// for the popup to close.
	/// </summary>
	public IEnumerator WaitForClose()
	{
		while (!_isDisposed)
		{
			yield return null;
		}
	}
}
