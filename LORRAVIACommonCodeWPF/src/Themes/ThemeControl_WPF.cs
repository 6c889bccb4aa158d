/*
 * Registers light and dark variants of WPF brushes, pens, colours, cursors, theme names and icon
 * paths with ThemeControl, keyed by ThemedResourceLookup names. It also mirrors the current-theme
 * values into Application.Current.Resources so XAML resource references resolve. The static
 * constructor fills every lookup on first use of the class, so callers need no explicit setup.
 * Each Add method rejects a lookup whose themedControlType differs from the kind it stores.
 * ChangeTheme switches ThemeControl first and then copies the value for each ThemedResourceLookup
 * into the application resources. The getters read through ThemeControl's current theme.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LORRAVIA.CommonCode.Themes;
using LORRAVIA.IconLibrary;

namespace LORRAVIA.CommonCode_WPF.Themes
{
    public static class ThemeControl_WPF
    {
        /// <summary>
        /// Static field initializers run before this body, so Win11LightTheme and Win11DarkTheme
        /// are already set when InitializeLightDarkThemes reads them.
        /// </summary>
        static ThemeControl_WPF() { InitializeLightDarkThemes(); }

        static string Win11LightTheme = "Win11Light";
        static string Win11DarkTheme = "Win11Dark";

        /// <summary>
        /// The as-cast yields null when the stored object is not a Pen, for example when the key
        /// was registered as a brush, and also when the lookup returns null.
        /// </summary>
        public static Pen GetCurrentMediaPen(string key)
        {
            return ThemeControl.GetFromCurrentTheme(ThemedControlType.MediaPen, key) as Pen;
        }
        public static Cursor GetCustomCursor(string key)
        {
            return ThemeControl.GetFromCurrentTheme(ThemedControlType.Cursor, key) as Cursor;
        }
        public static SolidColorBrush GetBrush(string key)
        {
            return ThemeControl.GetFromCurrentTheme(ThemedControlType.Brush, key) as SolidColorBrush;
        }

        /// <summary>
        /// A null or empty dark_val falls back to default_val, so both themes share one icon:
        /// ("Save", "/a.svg") stores "/a.svg" for light and dark. The application resource is then
        /// refreshed at once, so bound icons change without a ChangeTheme call.
        /// </summary>
        public static void UpdateResourceInIconDictionary(string key, string default_val, string dark_val = "")
        {
            if (string.IsNullOrEmpty(dark_val)) { dark_val = default_val; }
            ThemeControl.UpdateIcon(key, default_val, dark_val);
            if (appResources != null)
            {
                appResources[key] = ThemeControl.GetFromCurrentTheme(ThemedControlType.Icon, key);
            }
        }
        /// <summary>
        /// Unlike UpdateAppResource, this writes only a non-null value and does nothing when there
        /// is no Application.Current.
        /// </summary>
        public static void UpdateResourceFromMediaColorDictionary(string key)
        {
            if (appResources != null)
            {
                object val = ThemeControl.GetFromCurrentTheme(ThemedControlType.MediaColor, key);
                if (val != null) { appResources[key] = val; }
            }
        }
        /// <summary>
        /// light_val must not be null because it is dereferenced for CanFreeze. Freezing makes the
        /// brush immutable and usable from any thread, so a caller that later tries to change a
        /// registered brush gets an exception.
        /// </summary>
        public static void AddToColorBrushDictionaries(ThemedResourceLookup themedResourceLookup, SolidColorBrush light_val, SolidColorBrush dark_val = null)
        {
            // The lookup's declared type must match the method; for example, passing
            // ThemedResourceLookup.ViewportRulersPen here throws ArgumentException.
            if (themedResourceLookup.themedControlType != ThemedControlType.Brush) { throw new ArgumentException(); }
            if (light_val.CanFreeze) { light_val.Freeze(); }
            if (dark_val?.CanFreeze == true) { dark_val.Freeze(); }
            ThemeControl.AddDarkLightObjectToLookup(ThemedControlType.Brush, themedResourceLookup.Name, light_val, dark_val);
            // Brushes alone are also written straight into application resources with the light
            // value, so XAML bindings resolve before the first ChangeTheme call. Like the icon and
            // media colour helpers, the write is skipped when there is no Application.Current.
            if (appResources != null)
            {
                appResources[themedResourceLookup.Name] = light_val;
            }
        }
        /// <summary>
        /// Pens are frozen like brushes but are not written to application resources here; they
        /// reach them only through ChangeTheme.
        /// </summary>
        public static void AddToMediaPenDictionaries(ThemedResourceLookup themedResourceLookup, Pen light_val, Pen dark_val = null)
        {
            if (themedResourceLookup.themedControlType != ThemedControlType.MediaPen) { throw new ArgumentException(); }
            if (light_val.CanFreeze) { light_val.Freeze(); }
            if (dark_val?.CanFreeze == true) { dark_val.Freeze(); }
            ThemeControl.AddDarkLightObjectToLookup(ThemedControlType.MediaPen, themedResourceLookup.Name, light_val, dark_val);
        }
        /// <summary>
        /// System.Drawing pens are not WPF Freezables, so they are stored as given with no
        /// freezing.
        /// </summary>
        public static void AddToDrawingPenDictionaries(ThemedResourceLookup themedResourceLookup, System.Drawing.Pen light_val, System.Drawing.Pen dark_val = null)
        {
            if (themedResourceLookup.themedControlType != ThemedControlType.DrawingPen) { throw new ArgumentException(); }
            ThemeControl.AddDarkLightObjectToLookup(ThemedControlType.DrawingPen, themedResourceLookup.Name, light_val, dark_val);
        }
        /// <summary>
        /// Color is a struct, so the dark value is nullable to allow leaving it out.
        /// </summary>
        public static void AddToMediaColorDictionaries(ThemedResourceLookup themedResourceLookup, Color light_val, Color? dark_val = null)
        {
            if (themedResourceLookup.themedControlType != ThemedControlType.MediaColor) { throw new ArgumentException(); }
            ThemeControl.AddDarkLightObjectToLookup(ThemedControlType.MediaColor, themedResourceLookup.Name, light_val, dark_val);
        }
        public static void AddToDrawingColorDictionaries(ThemedResourceLookup themedResourceLookup, System.Drawing.Color light_val, System.Drawing.Color? dark_val = null)
        {
            if (themedResourceLookup.themedControlType != ThemedControlType.DrawingColor) { throw new ArgumentException(); }
            ThemeControl.AddDarkLightObjectToLookup(ThemedControlType.DrawingColor, themedResourceLookup.Name, light_val, dark_val);
        }
        public static void AddToCursorDictionaries(ThemedResourceLookup themedResourceLookup, Cursor light_val, Cursor dark_val = null)
        {
            if (themedResourceLookup.themedControlType != ThemedControlType.Cursor) { throw new ArgumentException(); }
            ThemeControl.AddDarkLightObjectToLookup(ThemedControlType.Cursor, themedResourceLookup.Name, light_val, dark_val);
        }
        /// <summary>
        /// Used for theme name strings such as the Win11 light and dark names registered below.
        /// </summary>
        public static void AddToResourceNameDictionaries(ThemedResourceLookup themedResourceLookup, string light_val, string dark_val = null)
        {
            if (themedResourceLookup.themedControlType != ThemedControlType.ResourceName) { throw new ArgumentException(); }
            ThemeControl.AddDarkLightObjectToLookup(ThemedControlType.ResourceName, themedResourceLookup.Name, light_val, dark_val);
        }

        /// <summary>
        /// Registers theme names first, then brushes, media pens and finally one icon per
        /// IconLibraryMap entry.
        /// </summary>
        public static void InitializeLightDarkThemes()
        {
            // Each program area (main, menu, toolbar, dialog, grid) gets its own theme-name entry,
            // though all currently map to the same Win11 pair.
            AddToResourceNameDictionaries(ThemedResourceLookup.ProgramThemeName, Win11LightTheme, Win11DarkTheme);
            AddToResourceNameDictionaries(ThemedResourceLookup.ProgramMenuThemeName, Win11LightTheme, Win11DarkTheme);
            AddToResourceNameDictionaries(ThemedResourceLookup.ProgramToolbarThemeName, Win11LightTheme, Win11DarkTheme);
            AddToResourceNameDictionaries(ThemedResourceLookup.ProgramDialogThemeName, Win11LightTheme, Win11DarkTheme);
            AddToResourceNameDictionaries(ThemedResourceLookup.ProgramDXGridThemeName, Win11LightTheme, Win11DarkTheme);

            // Each call pairs a light brush with a dark one; here the background is RGB
            // 240,240,240 in light mode and 45,45,48 in dark mode.
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramThemeColor, new SolidColorBrush(Color.FromRgb(240, 240, 240)), new SolidColorBrush(Color.FromRgb(45, 45, 48)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramTextColor, new SolidColorBrush(Color.FromRgb(20, 20, 20)), new SolidColorBrush(Color.FromRgb(243, 243, 243)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramTextLightColor, Brushes.Gray, Brushes.LightGray);
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramTextBoxColor, Brushes.White, new SolidColorBrush(Color.FromRgb(51, 51, 55)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramHeaderColor, new SolidColorBrush(Color.FromRgb(244, 245, 247)), new SolidColorBrush(Color.FromRgb(32, 32, 32)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramBorderColor, new SolidColorBrush(Color.FromRgb(211, 211, 211)), new SolidColorBrush(Color.FromRgb(67, 67, 70)));
            // The same colour is given for both themes, so this border does not change with the
            // theme.
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramBorderColorTwo, new SolidColorBrush(Color.FromRgb(106, 106, 106)), new SolidColorBrush(Color.FromRgb(106, 106, 106)));
            // These values match the LORRAVIAHighlightColor colours that ChangeTheme writes,
            // 255,250,205 light and 0,122,204 dark.
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramHighlightBoxColor, new SolidColorBrush(Color.FromRgb(255, 250, 205)), new SolidColorBrush(Color.FromRgb(0, 122, 204)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramHighlightBoxColorTwo, new SolidColorBrush(Color.FromRgb(220, 220, 220)), new SolidColorBrush(Color.FromRgb(90, 90, 90)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramPressedDownColor, new SolidColorBrush(Color.FromRgb(244, 221, 124)), new SolidColorBrush(Color.FromRgb(0, 103, 172)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramPressedDownColorTwo, new SolidColorBrush(Color.FromRgb(251, 211, 163)), new SolidColorBrush(Color.FromRgb(128, 128, 128)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramHoverColor, new SolidColorBrush(Color.FromRgb(240, 240, 240)), new SolidColorBrush(Color.FromRgb(60, 60, 60)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramScrollBarColor, new SolidColorBrush(Color.FromRgb(192, 192, 192)), new SolidColorBrush(Color.FromRgb(104, 104, 104)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramStageSelectorColor, new SolidColorBrush(Color.FromRgb(251, 211, 163)), new SolidColorBrush(Color.FromRgb(0, 122, 204)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramDialogueBoxColor, new SolidColorBrush(Color.FromRgb(211, 211, 211)), new SolidColorBrush(Color.FromRgb(83, 83, 90)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramBlueTextColor, new SolidColorBrush(Color.FromRgb(51, 51, 255)), new SolidColorBrush(Color.FromRgb(0, 150, 200)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramAnnotationTableHeaderColor, new SolidColorBrush(Color.FromRgb(211, 211, 211)), new SolidColorBrush(Color.FromRgb(35, 35, 37)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramErrorColor, new SolidColorBrush(Color.FromRgb(255, 228, 225)), new SolidColorBrush(Color.FromRgb(186, 34, 4)));

            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramDataGridColumnHeaderStyle, new SolidColorBrush(Color.FromRgb(56, 56, 56)), new SolidColorBrush(Color.FromRgb(45, 45, 48)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramDataGridTypeLabelColor, new SolidColorBrush(Color.FromRgb(249, 249, 249)), new SolidColorBrush(Color.FromRgb(51, 51, 55)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramDataGridSubHeaderColor, new SolidColorBrush(Color.FromRgb(220, 220, 220)), new SolidColorBrush(Color.FromRgb(66, 66, 70)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramDataGridBorderColor, new SolidColorBrush(Color.FromRgb(187, 187, 187)), new SolidColorBrush(Color.FromRgb(78, 78, 85)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramTabControlSelectedTabColor, new SolidColorBrush(Color.FromRgb(249, 249, 249)), new SolidColorBrush(Color.FromRgb(66, 66, 70)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramTabControlInactiveTabColor, new SolidColorBrush(Color.FromRgb(220, 220, 220)), new SolidColorBrush(Color.FromRgb(51, 51, 55)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramTabControlHoveringTabColor, new SolidColorBrush(Color.FromRgb(240, 240, 240)), new SolidColorBrush(Color.FromRgb(78, 78, 82)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ProgramDataGridHighlightColor, new SolidColorBrush(Colors.LightGreen), new SolidColorBrush(Colors.DarkGreen));

            // FromArgb takes alpha first, so 240 makes the light face nearly opaque while the dark
            // face is fully opaque.
            AddToColorBrushDictionaries(ThemedResourceLookup.ViewCubeFace, new SolidColorBrush(Color.FromArgb(240, 77, 77, 77)), new SolidColorBrush(Color.FromRgb(245, 245, 245)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ViewCubeText, Brushes.White, Brushes.Black);
            AddToColorBrushDictionaries(ThemedResourceLookup.ViewCubeHighlight, new SolidColorBrush(Color.FromRgb(255, 69, 0)), new SolidColorBrush(Color.FromArgb(255, 120, 180, 225)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ViewCubeRingText, Brushes.Black, new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)));
            AddToColorBrushDictionaries(ThemedResourceLookup.ViewCubeEdges, Brushes.Black, Brushes.Black);
            AddToColorBrushDictionaries(ThemedResourceLookup.CoordinateArrowX, new SolidColorBrush(Color.FromRgb(255, 0, 0)), new SolidColorBrush(Color.FromArgb(255, 255, 45, 45)));
            AddToColorBrushDictionaries(ThemedResourceLookup.CoordinateArrowY, new SolidColorBrush(Color.FromRgb(0, 128, 0)), new SolidColorBrush(Color.FromArgb(255, 45, 255, 45)));
            AddToColorBrushDictionaries(ThemedResourceLookup.CoordinateArrowZ, new SolidColorBrush(Color.FromRgb(0, 0, 255)), new SolidColorBrush(Color.FromArgb(255, 45, 45, 255)));
            AddToColorBrushDictionaries(ThemedResourceLookup.CursorTextColor, Brushes.Black, Brushes.White);
            AddToColorBrushDictionaries(ThemedResourceLookup.MeshLinesColor, Brushes.Black, Brushes.White);
            AddToColorBrushDictionaries(ThemedResourceLookup.ViewportBackgroundColor, Brushes.White, new SolidColorBrush(Color.FromArgb(255, 51, 51, 51)));
            AddToColorBrushDictionaries(ThemedResourceLookup.NodeElementColor, Brushes.Black, Brushes.White);
            AddToColorBrushDictionaries(ThemedResourceLookup.NodeTextColor, Brushes.Black, Brushes.White);
            // Alphas of 65 and 75 out of 255 leave the material colour strongly translucent in
            // both themes.
            AddToColorBrushDictionaries(ThemedResourceLookup.ConstructionMaterialColor, new SolidColorBrush(Color.FromArgb(65, 125, 125, 125)), new SolidColorBrush(Color.FromArgb(75, 255, 255, 255)));
            AddToColorBrushDictionaries(ThemedResourceLookup.GeneralLineColor, Brushes.White, Brushes.Black);
            AddToColorBrushDictionaries(ThemedResourceLookup.ViewportRulers, Brushes.White, Brushes.Black);
            AddToColorBrushDictionaries(ThemedResourceLookup.PolylineVertexBrush, Brushes.White, Brushes.Black);
            // Only a light brush is given, so dark_val is passed as null.
            AddToColorBrushDictionaries(ThemedResourceLookup.LabelBackgroundBrush, new SolidColorBrush(Color.FromArgb(128, 0, 0, 0)));
            AddToColorBrushDictionaries(ThemedResourceLookup.SelectedLabelBrush, new SolidColorBrush(Color.FromArgb(128, 255, 0, 0)));

            // Dash array values are multiples of pen thickness: 2 on, 5 off, starting at offset 0.
            // r_pen and g_pen share this DashStyle instance.
            DashStyle r_dashStyle = new DashStyle(new double[] { 2, 5 }, 0);
            Pen r_pen = new Pen(Brushes.Red, 1) { DashStyle = r_dashStyle };
            Pen g_pen = new Pen(Brushes.Green, 1) { DashStyle = r_dashStyle };
            Pen b_pen = new Pen(Brushes.Blue, 1) { DashStyle = DashStyles.Dash };
            Pen g_pen_reg = new Pen(Brushes.Green, 1) { DashStyle = DashStyles.Dash };
            Pen gr_pen = new Pen(Brushes.LightGray, 1) { DashStyle = DashStyles.Dash };

            // The second argument to Pen is thickness, so these rulers draw 1 unit wide and the
            // grid below draws 2.
            AddToMediaPenDictionaries(ThemedResourceLookup.ViewportRulersPen, new Pen(Brushes.Black, 1), new Pen(Brushes.White, 1));
            AddToMediaPenDictionaries(ThemedResourceLookup.PolylineVertices, new Pen(Brushes.Black, 1), new Pen(Brushes.White, 1));
            AddToMediaPenDictionaries(ThemedResourceLookup.ViewportGrid, new Pen(Brushes.Black, 2), new Pen(Brushes.White, 2));
            AddToMediaPenDictionaries(ThemedResourceLookup.SnapPointEntity, new Pen(Brushes.Black, 1), new Pen(Brushes.White, 1));
            AddToMediaPenDictionaries(ThemedResourceLookup.SnapPointEntityHighlight, new Pen(Brushes.Red, 1), new Pen(Brushes.Green, 1));
            AddToMediaPenDictionaries(ThemedResourceLookup.ConstructionLinesEntityDashes, r_pen, g_pen);
            AddToMediaPenDictionaries(ThemedResourceLookup.ConstructionLinesEntityMarkers, new Pen(Brushes.Black, 1), new Pen(Brushes.White, 1));
            // The same pen instance serves both themes, so the highlight looks identical in light
            // and dark mode.
            AddToMediaPenDictionaries(ThemedResourceLookup.BlueHighlight, b_pen, b_pen);
            AddToMediaPenDictionaries(ThemedResourceLookup.PreviewLinePen, g_pen_reg, g_pen_reg);
            // No dark pen is supplied, so dark_val is null for this entry.
            AddToMediaPenDictionaries(ThemedResourceLookup.ErrorPen, new Pen(Brushes.Red, 2));
            AddToMediaPenDictionaries(ThemedResourceLookup.GreyDashPen, gr_pen, gr_pen);

            // Each IconLibraryMap entry's Name becomes the icon key, and its FileName is used to
            // build both the light and dark SVG paths.
            foreach (IconLibraryMap iconMap in IconLibraryMap.List())
            {
                CreateIconLibrarySVGStringAndAddIcon(iconMap.Name, iconMap.FileName);
            }
        }
        /// <summary>
        /// Pack-URI component paths into the IconLibrary assembly; dark icons share file names but
        /// live under the darktheme folder, so FileName "open" gives
        /// "/IconLibrary;component/svg/open.svg" and
        /// "/IconLibrary;component/svg/darktheme/open.svg".
        /// </summary>
        private const string prefix = "/IconLibrary;component/svg/";
        private const string dark_prefix = "/IconLibrary;component/svg/darktheme/";
        private const string svg_ext = ".svg";
        private static void CreateIconLibrarySVGStringAndAddIcon(string key, string icon)
        {
            ThemeControl.AddIcon(key, GetIconPath(prefix, icon, svg_ext), GetIconPath(dark_prefix, icon, svg_ext));
        }

        /// <summary>
        /// Plain concatenation with no separator added: prefix must end with a slash and extension
        /// must include the dot. The prefix parameter hides the constant of the same name.
        /// </summary>
        public static string GetIconPath(string prefix, string icon, string extension)
        {
            return prefix + icon + extension;
        }

        /// <summary>
        /// Requires a running Application: with no Application.Current, appResources is null and
        /// the indexer throws. Whatever the current theme returns is written, including null.
        /// </summary>
        public static void UpdateAppResource(string key, ThemedControlType type)
        {
            appResources[key] = ThemeControl.GetFromCurrentTheme(type, key);
        }
        /// <summary>
        /// Evaluated on each access, so it follows Application.Current and is null when none
        /// exists.
        /// </summary>
        public static ResourceDictionary appResources
        {
            get
            {
                return System.Windows.Application.Current?.Resources;
            }
        }

        /// <summary>
        /// ThemeControl must switch first so that IsDarkMode and every GetFromCurrentTheme call
        /// below read the new theme.
        /// </summary>
        public static void ChangeTheme(Theme newTheme)
        {
            ThemeControl.ChangeTheme(newTheme);
            if (ThemeControl.IsDarkMode())
            {
                // Stored as a Color rather than a brush, under a key that is not a
                // ThemedResourceLookup name, so it is set here directly.
                appResources["LORRAVIAHighlightColor"] = Color.FromRgb(0, 122, 204);
            }
            else
            {
                appResources["LORRAVIAHighlightColor"] = Color.FromRgb(255, 250, 205);
            }

            // Rewrites every registered lookup name in application resources, so XAML that
            // references these keys picks up the new theme's values.
            foreach (ThemedResourceLookup themedResourceLookup in ThemedResourceLookup.List())
            {
                UpdateAppResource(themedResourceLookup.Name, themedResourceLookup.themedControlType);
            }
        }
    }
}
