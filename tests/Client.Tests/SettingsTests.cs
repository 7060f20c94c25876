/*
 * Builds the settings screen by hand on an inactive object, fills its private serialized fields
 * through Fields, then activates it so that every component wakes with those fields already set.
 * The test then runs a tenth of a second of frames. It reads the view's private scroll list and
 * checks three things: the pooled rows show the list's models in the same order, a spacer row is
 * among them, and the last row's button is active. BuildSettingsView is internal, so other tests
 * can reuse the same view.
 */
using System.Linq;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ButtonAppearanceManager;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Components.Settings.Models;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The settings screen opens on its general tab and builds a row for each of its settings,
    /// spacers included.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void GeneralTab_BuildsEveryRow()
        {
            // The frame loop and the business singleton are static, so both are reset before and
            // after the test; this keeps earlier tests' objects and settings out.
            EngineLoop.Reset();
            RvolutionBusiness.Reset();
            // Set before the view is built, because the view wakes inside BuildSettingsView.
            RvolutionBusiness.Instance.Settings = new Rvolution.Api.Common.Settings();
            // The EventSystem exists before the view wakes, since UI selection goes through
            // EventSystem.current.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var settings = BuildSettingsView();

            CrossBarTests.RunFrames(0.1);

            // The list is a private field; if it were renamed, GetField would return null and
            // GetValue would throw a NullReferenceException.
            var list = (ScrollListSettings)typeof(SettingsComponent).GetField("_scrollListSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(settings);
            var rows = list.GetPool().Cast<SettingsEntryComponent>().ToList();
            // Sequence equality checks count and order too, so each row must hold the model at its
            // own position.
            Assert.Equal(list.GetModels(), rows.Select(k => k.Model));
            Assert.Contains(rows, k => k.Model is SettingsSpaceModel);
            // The last row, the update channel, shows its button.
            Assert.True(rows.Last().transform.Find("button").gameObject.activeSelf);
            RvolutionBusiness.Reset();
            EngineLoop.Reset();
        }

        /// <summary>
        /// The settings view with the serialized fields its code reads: tab buttons, the row list
        /// with its navigation triggers, and the row prefab with its four parts.
        /// </summary>
        internal static SettingsComponent BuildSettingsView()
        {
            var root = new GameObject("Settings");
            // Inactive while built: nothing added below wakes until the root is activated at the
            // end.
            root.SetActive(false);
            var settings = root.AddComponent<SettingsComponent>();
            root.AddComponent<ViewComponent>().OnCancel = new UnityEvent();
            // Each name is both the child's name and the SettingsComponent field it fills; each
            // tab gets a background image with a canvas group, and a custom button.
            foreach (var tab in new[] { "_generalSettingsButton", "_userSettingsButton", "_identificationSettingsButton", "_advancedSettingsButton" })
            {
                var tabButton = Fields.Child<OutlinedTabLogoComponent>(root, tab);
                var background = Fields.Child<Image>(tabButton.gameObject, "background");
                background.gameObject.AddComponent<CanvasGroup>();
                Fields.Set(tabButton, "_background", background);
                Fields.Set(tabButton, "_customButton", tabButton.gameObject.AddComponent<CustomButton>());
                Fields.Set(settings, tab, tabButton);
            }
            var title = Fields.Child<Text>(root, "title");
            title.gameObject.AddComponent<LocalizationComponent>();
            Fields.Set(settings, "_sectionTitleText", title);
            Fields.Set(settings, "ExitTriggerUp", Trigger(root, "exitUp"));
            Fields.Set(settings, "ExitTriggerDown", Trigger(root, "exitDown"));

            var list = Fields.Child<ScrollListSettings>(root, "list");
            list.IsVertical = true;
            // A new RectOffset is zero on every side, so rows sit flush in the 800 by 3000 list;
            // at the prefab's 50 px row height, 60 rows would fit.
            list.PaddingInPixel = new RectOffset();
            list.AdditionalMarginInViewportInPixel = new RectOffset();
            Rect(list.gameObject).sizeDelta = new Vector2(800, 3000);
            // An existing ScrollRect on the list is reused, otherwise one is added; either way
            // this rect becomes its content.
            var content = Rect(new GameObject("content"));
            content.SetParent(list.transform);
            (list.GetComponent<ScrollRect>() ?? list.gameObject.AddComponent<ScrollRect>()).content = content;
            foreach (var tag in new[] { "entrance", "triggerup", "triggerdown", "triggerleft", "triggerright" })
            {
                Trigger(list.gameObject, tag).tag = tag;
            }
            Fields.Set(settings, "_scrollListSettings", list);

            var assets = new GameObject("assets");
            // The holder stays inactive, so the prefab row never wakes itself and serves only as
            // the template for the list's rows.
            assets.SetActive(false);
            var entry = Fields.Child<SettingsEntryComponent>(assets, "entry");
            Rect(entry.gameObject).sizeDelta = new Vector2(800, 50);
            // Both labels are children named label; the entry reaches them through its fields, not
            // by name.
            var sectionTitle = Label(entry.gameObject);
            Fields.Set(entry, "_sectionTitlePart", sectionTitle.gameObject);
            Fields.Set(entry, "_sectionTitleLabel", sectionTitle);
            var simpleText = Label(entry.gameObject);
            Fields.Set(entry, "_simpleTextPart", simpleText.gameObject);
            Fields.Set(entry, "_simpleTextLabel", simpleText);
            // Named button, the name the test looks up on the last row.
            var button = Fields.Child<OutlinedButtonComponent>(entry.gameObject, "button");
            button.Button = button.gameObject.AddComponent<CustomButton>();
            button.ButtonText = Label(button.gameObject);
            Fields.Set(entry, "_buttonPart", button.gameObject);
            Fields.Set(entry, "_buttonComponent", button);
            var toggle = Fields.Child<OutlinedButtonToggleComponent>(entry.gameObject, "toggle");
            var toggleButton = toggle.gameObject.AddComponent<CustomButton>();
            Fields.Set(toggleButton, "_text", Label(toggle.gameObject));
            Fields.Set(toggle, "_customButton", toggleButton);
            Fields.Set(toggle, "_checkBoxImage", Fields.Child<Image>(toggle.gameObject, "check"));
            Fields.Set(toggle, "_background", Fields.Child<Image>(toggle.gameObject, "background"));
            Fields.Set(entry, "_togglePart", toggle.gameObject);
            Fields.Set(entry, "_toggleComponent", toggle);
            Fields.Set(settings, "_settingsEntryPrefab", entry);

            // Activating the root wakes all the components at once, now that their fields are
            // filled.
            root.SetActive(true);
            return settings;
        }

        private static TriggerSelectableComponent Trigger(GameObject parent, string name)
        {
            var trigger = Fields.Child<Button>(parent, name);
            return trigger.gameObject.AddComponent<TriggerSelectableComponent>();
        }

        private static RectTransform Rect(GameObject target)
        {
            target.AddComponent<RectTransform>();
            return target.GetComponent<RectTransform>();
        }

        private static Text Label(GameObject parent)
        {
            var label = Fields.Child<Text>(parent, "label");
            label.gameObject.AddComponent<LocalizationComponent>();
            return label;
        }

    }
}
