/*
 * An empty MonoBehaviour. It declares no fields or methods, so attaching it changes no behaviour
 * on its own.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Components.SlideMenu;

namespace Assets.Scripts.Components.Synopsis
{
    public class LeftRightWizardComponent : MonoBehaviour
    {
    }
}
