/*
 * Client task that warms the poster sprite buffer. It fetches two poster menus, targeted
 * categories and then movie posters, and collects their buttons. It then loads each button's icon
 * through the cache at the theme's poster texture size. It turns each icon into a sprite and adds
 * it to the controller's sprite buffer, stopping once the buffer is full. The task's progress
 * model gets the poster count as ValueMax and a running count as ValueActuel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Results;
using UnityEngine;
using Button = Rvolution.Api.Common.Button;

namespace Assets.Scripts.Components.ClientTasks
{
    /// <summary>
    /// Service tâche de prechargement d'image des affiches.
    /// </summary>
    public class PreloadPostersTask : ClientTask
    {
        /// <inheritdoc />
        protected override TaskItemModel InitTaskItemModel()
        {
            return new TaskItemModel
            {
                Id = "PreloadPosters",
                Info = LocalizationComponent.TranslateText("Task.PreloadPostersDisclaimer"),
                ValueActuel = 0,
                ValueMax = 0
            };
        }

        /// <inheritdoc />
        protected override IEnumerator ProtectedRun()
        {
            var stopWatch = Stopwatch.StartNew();
            //Preloading TCA
            var posterSettings = RvolutionBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.Poster);

            var postersToLoad = new List<Button>();


            //Catégories targeted
            MenuResult menuResult = new MenuResult();

            // The result arrives through the callback, which replaces menuResult.
            yield return VelmeLin.GetMenu(MenuName.CategoriesTargetedPosters, MenuType.Poster, RvolutionBusiness.Instance.IsParentalControlActive, result => menuResult = result);

            // Only a successful result with buttons is kept. The first menu creates the list, and
            // the second is appended below.
            if (menuResult?.Menu?.Buttons != null && menuResult.ErrorCode == ErrorCode.Success)
            {
                postersToLoad = menuResult.Menu.Buttons.ToList();
            }

            //Movie posters
            yield return VelmeLin.GetMenu(MenuName.MoviePosters, MenuType.Poster, RvolutionBusiness.Instance.IsParentalControlActive, result => menuResult = result);

            if (menuResult?.Menu?.Buttons != null && menuResult.ErrorCode == ErrorCode.Success)
            {
                postersToLoad.AddRange(menuResult.Menu.Buttons);
            }

            // With no posters, the task ends with ValueMax still 0.
            if (postersToLoad.Count == 0)
            {
                yield break;
            }

            int counter = 0;

            TaskItemModel.ValueMax = postersToLoad.Count;

            foreach (var poster in postersToLoad)
            {
                Texture2D loadedImage = null;

                // The image is requested at the Poster menu's texture size. The callback sets
                // loadedImage, which stays null if nothing was loaded.
                yield return RvolutionBusiness.Instance.GetFromCache(poster.Icon, Business.Pictures.PictureTypeEnum.Poster, posterSettings.TextureSizeInPixel.x, posterSettings.TextureSizeInPixel.y, result => { loadedImage = result; });

                if (loadedImage != null)
                {
                    // Pivot at the centre, 96 pixels per unit, and a full-rect mesh.
                    var sprite = Sprite.Create(loadedImage, new Rect(0, 0, loadedImage.width, loadedImage.height), new Vector2(0.5f, 0.5f), 96f, 0, SpriteMeshType.FullRect);
                    //If cache init display isn't failed
                    if (loadedImage.height != 8 || loadedImage.width != 8)
                    {
                        RvolutionController.Instance.AddSpriteToBuffer(poster.Icon, sprite, posterSettings.TextureSizeInPixel.x, posterSettings.TextureSizeInPixel.y);
                        // Leaves the whole loop, so the poster that filled the buffer is not
                        // counted in the progress.
                        if (RvolutionController.Instance.IsSpriteBufferFull())
                        {
                            //Break caching if sprite buffer is full
                            break;
                        }
                    }

                    // Counts only icons that loaded, including skipped 8 by 8 ones, so ValueActuel
                    // can end below ValueMax.
                    TaskItemModel.ValueActuel = ++counter;
                }
            }
        }
    }
}
