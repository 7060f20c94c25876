/*
 * Describes screens by pixel resolution and diagonal size in inches, and converts between pixel
 * sizes, inches and dots per inch. In the editor, the static constructor fills a table of sample
 * devices, and CurrentDevice falls back to the first entry until something else is assigned. On a
 * built player it builds CurrentDevice from the live Screen size divided by ScreenDpi instead.
 * GetDpiFromResolutionAndScreenDiag reads whichever device is current, while
 * AjustWidthHeightToCurrentScreenSize scales sizes from the 1920×1080 reference layout to the live
 * screen.
 */
using Assets.Scripts.Controllers.Applications;
using UnityEngine;

namespace Assets.Scripts.Helpers.ScreenHelpers
{
    /// <summary>
    /// One screen profile: a pixel resolution plus a physical diagonal, which together give its
    /// pixel density.
    /// </summary>
    public class PhysicalDeviceType
    {
        public string Name { get; set; }
        //largeur résolution
        public int Width { get; set; }
        //hauteur résolution
        public int Height { get; set; }
        //ecran diagonale (pouces)
        public float Diagonal { get; set; }
    }
    public static class ScreenHelper
    {
        /// <summary>
        /// Sample devices, assigned only in the editor branch of the static constructor; on a
        /// player it stays null and CurrentDevice is set directly instead.
        /// </summary>
        public static PhysicalDeviceType[] DeviceTypes { get; private set; }

        //Epaisseur en pixels d'un pouces
        public static float ScreenDpi = 0;

        //largeur de reference (largeur de l'écran de la maquette)
        public static int ReferenceWidth = 1920; // in pixel
        public static int ReferenceHeight = 1080;//16/9

        
        /// <summary>
        /// Runs once before the class is first used, after the field initializers, and picks the
        /// data source by whether the app runs in the editor.
        /// </summary>
        static ScreenHelper()
        {
            
            if (ApplicationHelper.IsRunningInEditor)
            {
                DeviceTypes = new[]
                {
                    new PhysicalDeviceType {Name = "Player 4K",     Diagonal = 9.1787f,  Width = 1280,    Height = 720 },
                    new PhysicalDeviceType {Name = "Player 4K HDR", Diagonal = 9.1787f,  Width = 1920,    Height = 1080 },
                    new PhysicalDeviceType {Name = "5k",            Diagonal = 27f,      Width = 5120,    Height = 2880 },
                    new PhysicalDeviceType {Name = "HD",            Diagonal = 15f,      Width = 1366,    Height = 768 },
                    new PhysicalDeviceType {Name = "iPhone X",      Diagonal = 5.8f,     Width = 2436,    Height = 1125 },
                    new PhysicalDeviceType {Name = "iPhone 6+",     Diagonal = 5.5f,     Width = 2208,    Height = 1242 },
                    new PhysicalDeviceType {Name = "iPhone 6 et 7", Diagonal = 4.7f,     Width = 1334,    Height = 750 },
                    new PhysicalDeviceType {Name = "iPhone 5",      Diagonal = 4f,       Width = 1136,    Height = 640 },
                    new PhysicalDeviceType {Name = "iPad 9.7",      Diagonal = 9.7f,     Width = 2048,    Height = 1536 },
                    new PhysicalDeviceType {Name = "iPad 12.9",     Diagonal = 12.9f,    Width = 2732,    Height = 2048 },
                    new PhysicalDeviceType {Name = "LG6",           Diagonal = 5.7f,     Width = 2880,    Height = 1440 },
                    new PhysicalDeviceType {Name = "Galaxy S7 S6",  Diagonal = 5.1f,     Width = 2560,    Height = 1440 },
                    new PhysicalDeviceType {Name = "Galaxy S5",     Diagonal = 5.1f,     Width = 1920,    Height = 1080 },
                    new PhysicalDeviceType {Name = "Xperia 25",     Diagonal = 4.6f,     Width = 1280,    Height = 720 },
                    new PhysicalDeviceType {Name = "Archos",        Diagonal = 4f,       Width = 800,     Height = 480 },
                };
            }
            else
            {
                Vector2 screenDimensions = GetCurrentScreenDimensionsInInches();
                float diagonal = GetCurrentScreenDiagonalFromDimensionInInches(screenDimensions.x, screenDimensions.y);
                // The name stays empty because this entry describes the live screen, not a table
                // entry.
                CurrentDevice = new PhysicalDeviceType { Name = "", Diagonal = diagonal, Width = Screen.width, Height = Screen.height };
            }
        }
        //type selctoinné
        private static PhysicalDeviceType _currentDevice;
        public static PhysicalDeviceType CurrentDevice
        {
            get
            {
                // Lazy fallback: with nothing assigned, the first table entry (1280×720 at 9.1787
                // inches) becomes current and stays so until a setter call replaces it.
                if (_currentDevice == null)
                {
                    _currentDevice = DeviceTypes[0];
                }
                return _currentDevice;
            }
            set { _currentDevice = value; }
        }

        private static Vector2 GetCurrentScreenDimensionsInInches()
        {
            // Pixels divided by pixels per inch gives inches; for example, 1920 px at 240 dpi is 8
            // inches.
            float width = Screen.width / ScreenDpi;
            float heigh = Screen.height / ScreenDpi;
            return new Vector2(width, heigh);
        }

        private static float GetCurrentScreenDiagonalFromDimensionInInches(float width, float height)
        {
            // Diagonal by Pythagoras: 8 by 4.5 inches gives sqrt(64 + 20.25) ≈ 9.18 inches.
            return Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
        }

        //calcul du Dpi à partir du type d'appel sélectioné et ses caracteristiques (resolution et diagonale)
        public static float GetDpiFromResolutionAndScreenDiag()
        {
            Vector2 resol = new Vector2(CurrentDevice.Width, CurrentDevice.Height);//resolution de l'écran
            // Diagonal in pixels over diagonal in inches: for 1920×1080 on 9.1787 inches,
            // sqrt(1920² + 1080²) ≈ 2202.9 px, giving about 240 dpi; the first table entry gives
            // about 160.
            return resol.magnitude / CurrentDevice.Diagonal;
        }

        /// <summary>
        /// Each axis is scaled separately from the reference size, so a non-16:9 screen changes
        /// proportions. Casting to float before multiplying avoids integer truncation; for example,
        /// 100×50 on a 1280×720 screen becomes about 66.7×33.3.
        /// </summary>
        public static Vector2 AjustWidthHeightToCurrentScreenSize(int width, int height)
        {
            //conversion pour l'epaisseur horizontale
            return new Vector2((float)Screen.width * width / ReferenceWidth, (float)Screen.height * height / ReferenceHeight);
        }
    }
}
