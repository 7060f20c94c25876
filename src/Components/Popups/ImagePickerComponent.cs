using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Assets.Scripts.Components.Menu.BuilderMenuComponent;

namespace Assets.Scripts.Components.Popups
{
    /// <summary>
    /// Wraps an array of picker entries; the array is set only by the constructor.
    /// </summary>
    public class ImagePickerElementBundle
    {
        public ImagePickerElementBundle(ImagePickerElementButton[] list)
        {
            this.List = list;
        }

        public ImagePickerElementButton[] List { get; private set; }
    }

    public class ImagePickerElementButton
    {
        public Guid Id { get; set; }
        public string IconName { get; set; }
        public string Name { get; set; }
        public Sprite Sprite { get; set; }
    }
}
