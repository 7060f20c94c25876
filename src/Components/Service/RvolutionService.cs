/*
 * Concrete service declaring no handlers, so Init registers no endpoints for it.
 */
using Assets.Scripts.Components.Service.Swagger;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;

namespace Assets.Scripts.Components.Service
{
    class RvolutionService : AbstractService
    {
    }
}
