/*
 * Declares IOSBridge, a class with no members, fields or behaviour of its own.
 */
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Rvolution.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Framework.PluginIOS
{
    public class IOSBridge
    {
    }
}
