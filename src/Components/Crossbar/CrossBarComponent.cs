namespace Assets.Scripts.Components.Crossbar
{
	using Assets.Scripts.Business;
	using Assets.Scripts.Components.Layout;
	using Assets.Scripts.Components.Menu;
	using Assets.Scripts.Components.NavigationHelpers;
	using Assets.Scripts.Controllers;
	using Assets.Scripts.Models.MenuBar;
	using Assets.Scripts.UI;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;

    public class CrossBarComponent : AbstractContextualBarComponent
	{
		[SerializeField]
		LayoutGridElement[] _horizontalPanelPlaceHolders;
		[SerializeField]
		LayoutGridElement[] _verticalPanelPlaceHolders;
		[SerializeField]
		LayoutGridElement[] _verticalPanelPlaceHoldersPC;
		[SerializeField]
		GameObject _horizontalPanelButtonPrefab;
		[SerializeField]
		GameObject _verticalPanelButtonPrefab;
		[SerializeField]
		Transform _horizontalPanel;
		[SerializeField]
		Transform _verticalPanel;
		[SerializeField]
		Canvas _canvas;
		[SerializeField]
		GraphicRaycaster _graphicRaycaster;
		[SerializeField]
		Text _versionText;
		[SerializeField]
		Text _serverText;
		[SerializeField]
		Text _collectionText;

		List<MenuBarPanelContext> _panels;

		int _indexPanel;
		int _indexButtons;

		List<CrossBarHorizontalElementComponent> _horizontalPanelButtons;
		
		List<CrossBarElementComponent> _verticalPanelElements;

		bool _ready;

		public static CrossBarComponent Instance { get; private set; }

		public void Awake()
		{
			Instance = this;
		}

		void Start()
		{
			_versionText.text = UnityVersion.Version;

			IsVisible = _canvas.enabled = false;
			_graphicRaycaster.enabled = true;

			InputsController.OnUp += OnUpPerformed;
			InputsController.OnDown += OnDownPerformed;
			InputsController.OnRight += OnRightPerformed;
			InputsController.OnLeft += OnLeftPerformed;
		}

		void OnDestroy()
		{
			InputsController.OnUp -= OnUpPerformed;
			InputsController.OnDown -= OnDownPerformed;
			InputsController.OnRight -= OnRightPerformed;
			InputsController.OnLeft -= OnLeftPerformed;
		}

		public void OnLeftPerformed()
		{
			if (!_ready || !IsVisible)
			{
				return;
			}

			--_indexPanel;
			ShowPanel(false);
		}

		public void OnRightPerformed()
		{
			if (!_ready || !IsVisible)
			{
				return;
			}

			++_indexPanel;
			ShowPanel(false);
		}

		void OnDownPerformed()
		{
			if (!_ready || !IsVisible)
			{
				return;
			}

			++_indexButtons;
			UpdateVerticalElements();
		}

		void OnUpPerformed()
		{
			if (!_ready || !IsVisible)
			{
				return;
			}

			--_indexButtons;
			UpdateVerticalElements();
		}

		public override void OnClose(bool forceClose = false)
		{
			DestroyAllElements();
			IsVisible = _canvas.enabled = false;
			GetComponent<ViewComponent>().FocusOut();
		}

		public override void Toogle(MenuBarContextHolder ctxHolder = null, bool contextualOnly = false)
		{
			if (ctxHolder != null)
			{
				Context = MenuBarContexts.Get(ctxHolder.ContextType);

				if (Context == null)
					return;

				if (Context.Panels == null)
					return;

				if (contextualOnly)
				{
					Context.Panels.RemoveAll(p => !p.IsContextualPanel);
				}

				Context.Source = ctxHolder.Source;
			}

			if (IsVisible)
			{
				OnClose();
			}
			else
			{
				if(Context.Panels.Count > 0)
					OnOpen();
			}
		}

		public void OnSubmit()
		{
			if (!_ready || !IsVisible)
			{
				return;
			}

			StartCoroutine(OnSubmitCoroutine());
		}
		
		IEnumerator OnSubmitCoroutine()
		{
			Popup popup = _verticalPanelElements[_indexButtons].GetPopup();
			if (popup != null)
			{
				_ready = false;
				popup.Show(false);
				yield return popup.WaitForClose();
				_ready = true;
			}
			else
			{
				_verticalPanelElements[_indexButtons].OnClick();
			}
		}

		void UpdateVerticalElements()
		{
			bool outside = false;

			if(_indexButtons < 0 || _indexButtons > _verticalPanelElements.Count - 1)
			{
				outside = true;
			}

			_indexButtons = (int)Mathf.Repeat(_indexButtons, _verticalPanelElements.Count);

			LayoutGridElement[] placeHolders = _verticalPanelPlaceHolders;

			#if UNITY_PC || UNITY_STANDALONE_WIN
				placeHolders = _verticalPanelPlaceHoldersPC;
			#endif

			for (int i = 0; i < _verticalPanelElements.Count; i++)
			{
				int index = i - _indexButtons + 2;

				if (index >= 0 && index < placeHolders.Length)
				{
					_verticalPanelElements[i].SetGridData(placeHolders[index].RelativePosition, placeHolders[index].RelativeScale, !outside);
					if (!_verticalPanelElements[i].IsActive())
					{
						_verticalPanelElements[i].SetActive(true, !outside);
					}

					_verticalPanelElements[i].SetSelected(index == 2);
				}
				else
				{
					_verticalPanelElements[i].SetSelected(false);
					_verticalPanelElements[i].SetActive(false, !outside);
				}
			}
		}
		
		void ShowPanel(bool fromOpening)
		{
			bool outside = false;

			if (_indexPanel < 0 || _indexPanel > _horizontalPanelButtons.Count - 1)
			{
				outside = true;
			}

			_indexPanel = (int)Mathf.Repeat(_indexPanel, _horizontalPanelButtons.Count);

			_indexButtons = 0;

			for (int i = 0; i < _horizontalPanelButtons.Count; i++)
			{
				int index = i - _indexPanel + 1;

				if (index >= 0 && index < _horizontalPanelPlaceHolders.Length)
				{
					_horizontalPanelButtons[i].SetTransform(_horizontalPanelPlaceHolders[index].transform.position, _horizontalPanelPlaceHolders[index].GetScale(), !outside && !fromOpening);
					if (!_horizontalPanelButtons[i].IsActive())
					{
						_horizontalPanelButtons[i].SetActive(true, !outside);
					}

					_horizontalPanelButtons[i].SetSelected(index == 1);
				}
				else
				{
					_horizontalPanelButtons[i].SetSelected(false);
					_horizontalPanelButtons[i].SetActive(false, !outside);
				}
			}

			StartCoroutine(ShowButtonsForThisPanel());
		}

		IEnumerator ShowButtonsForThisPanel()
		{
			_ready = false;

			DestroyVerticalElements();

			int index = 2;
			LayoutGridElement[] placeHolders = _verticalPanelPlaceHolders;

			#if UNITY_PC || UNITY_STANDALONE_WIN
				placeHolders = _verticalPanelPlaceHoldersPC;
			#endif

			foreach (var panelSubButton in _panels[_indexPanel].Items)
			{
				if (panelSubButton != null && (panelSubButton.IsVisible == null || panelSubButton.IsVisible()))
				{
					CrossBarElementComponent go = Instantiate(_verticalPanelButtonPrefab, _verticalPanel).GetComponent<CrossBarElementComponent>();
					go.InitItem(panelSubButton);
					
					go.SetGridHandler(_canvas.GetComponent<LayoutGridHandler>());

					if (index < placeHolders.Length)
					{
						go.SetGridData(placeHolders[index].RelativePosition, placeHolders[index].RelativeScale, false);
						go.SetSelected(false);
						go.SetActive(true, true);
					}
					else
					{
						go.SetSelected(false);
						go.SetActive(false, true);
					}

					_verticalPanelElements.Add(go);

					++index;
					yield return null;
				}
			}

			_ready = true;
		}

		public void OnOpen()
		{
			if (!IsOpenable())
				return;

			if (MenuManagerComponent.Instance != null && MenuManagerComponent.Instance.ControllerState != ControllerState.Ready)
			{
				return;
			}

			_ready = false;
			GetComponent<ViewComponent>().FocusIn();

			InitPanels();
			DestroyHorizontalElements();

			foreach (MenuBarPanelContext panel in Context.Panels)
			{
				if (panel == null || panel.Items == null)
					continue;

				if (panel.Items.Any(barItem => barItem != null && (barItem.IsVisible == null || barItem.IsVisible())))
				{
					// Only include panels with at least one visible item
					_panels.Add(panel);
				}
			}

			MenuBarPanelContext panelToFocus = _panels.Where(k => k.HasFocusOnStart).FirstOrDefault();
			if (panelToFocus == null)
			{
				_indexPanel = 0;
			}
			else
			{
				_indexPanel = _panels.IndexOf(panelToFocus);
			}

			UpdateServerAndCollectionText();

			IsVisible = _canvas.enabled = true;
			StartCoroutine(ShowMainPanelButtons());
		}

		void InitPanels()
		{
			if (_horizontalPanelButtons == null)
			{
				_horizontalPanelButtons = new List<CrossBarHorizontalElementComponent>();
			}

			_panels = new List<MenuBarPanelContext>();
		}

		void DestroyHorizontalElements()
		{
			foreach (CrossBarHorizontalElementComponent button in _horizontalPanelButtons)
			{
				Destroy(button.gameObject);
			}
			_horizontalPanelButtons.Clear();
		}

		void DestroyVerticalElements()
		{
			if(_verticalPanelElements == null)
			{
				_verticalPanelElements = new List<CrossBarElementComponent>();
			}

			foreach (CrossBarElementComponent buttons in _verticalPanelElements)
			{
				Destroy(buttons.gameObject);
			}

			_verticalPanelElements.Clear();
		}

		void DestroyAllElements()
		{
			DestroyHorizontalElements();
			DestroyVerticalElements();
		}

		IEnumerator ShowMainPanelButtons()
		{
			int index = 0;

			foreach (var panel in _panels)
			{
				var go = Instantiate(_horizontalPanelButtonPrefab, _horizontalPanel).GetComponent<CrossBarHorizontalElementComponent>();
				go.Init(index, panel.IconResources, panel.Title);
				_horizontalPanelButtons.Add(go);
				go.OnClick += ShowSpecificPanel;

				++index;
				yield return null;
			}
			ShowPanel(true);

			yield break;
		}
		
		public void ShowSpecificPanel(int indexPanel)
		{
			this._indexPanel = indexPanel;
			ShowPanel(false);
		}
		
		void UpdateServerAndCollectionText()
		{
			_serverText.text = RvolutionBusiness.Instance.Configuration.ServerName;
			_collectionText.text = RvolutionBusiness.Instance.Configuration.LastCollectionUsedAlias;
		}
	}
}
