/*
 * Keeps per-theme lookup tables of display values and tracks which theme is current. Values are
 * keyed first by a kind of themed control and then by a string key. Theme builds one
 * StringObjectLookup for each ThemedControlType registered when the theme is constructed.
 * ThemeControl writes paired light and dark values into the two built-in themes and reads values
 * back from whichever theme ChangeTheme last selected. ThemedControlType and Theme each keep a
 * static registry that CreateNew extends and Initialize resets to the built-ins, and
 * ThemedResourceLookup supplies named, numbered keys tagged with the control type their values
 * belong to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA.CommonCode.Themes
{
    /// <summary>
    /// Default provider that Theme creates for every control type. Each instance owns a fresh
    /// dictionary with the default string comparer, so keys here are case-sensitive, unlike the
    /// case-insensitive name matching in FromString.
    /// </summary>
    public class StringObjectLookup : IStringKeyLookupProvider
    {
        public StringObjectLookup()
        {
            lookup = new Dictionary<string, object>();
        }

        /// <summary>
        /// The dictionary reference can't be replaced, but Theme and ThemeControl change its
        /// contents in place.
        /// </summary>
        public IDictionary<string, object> lookup { get; }
    }

    /// <summary>
    /// Static front over the built-in light and dark themes: the Add and Update helpers write one
    /// value into each theme, and GetFromCurrentTheme reads from currentTheme. It keeps its own set
    /// of known themes, separate from Theme's registry.
    /// </summary>
    public static class ThemeControl
    {
        /// <summary>
        /// Starts as the light theme, so IsCurrentThemeDefault is true until ChangeTheme selects
        /// another; only ChangeTheme assigns it.
        /// </summary>
        public static Theme currentTheme { get; private set; } = Theme.LightTheme;
        /// <summary>
        /// ChangeTheme neither sets nor reads this flag; it holds whatever callers assign.
        /// </summary>
        public static bool ThemeChanging { get; set; } = false;

        static ThemeControl()
        {
            // Touching Theme.LightTheme here forces Theme's static setup to finish first;
            // Initialize then clears this seeded set and refills it from Theme.List().
            allThemes = new HashSet<Theme> { Theme.LightTheme, Theme.DarkTheme };
            Initialize();
        }

        /// <summary>
        /// Brings the known-theme set in line with Theme.List(): themes added only through AddTheme
        /// are dropped, and themes registered through Theme.CreateNew are picked up.
        /// </summary>
        public static void Initialize()
        {
            allThemes.Clear();
            foreach (var theme in Theme.List())
            {
                AddTheme(theme);
            }
        }

        public static Theme getLightTheme()
        {
            return Theme.LightTheme;
        }

        public static Theme getDarkTheme()
        {
            return Theme.DarkTheme;
        }

        public static bool IsDarkMode()
        {
            // Compares by reference because Theme defines no equality, so a separately constructed
            // Theme named "Dark" does not count as dark mode.
            return currentTheme == Theme.DarkTheme;
        }

        public static bool IsCurrentThemeDefault()
        {
            return currentTheme == Theme.LightTheme;
        }

        /// <summary>
        /// Feeds GetAllThemes only; ChangeTheme does not consult it, so the current theme need not
        /// be in this set.
        /// </summary>
        private static HashSet<Theme> allThemes { get; }

        /// <summary>
        /// Theme has no equality override, so duplicates are detected by reference, and adding the
        /// same instance again leaves the set unchanged.
        /// </summary>
        public static void AddTheme(Theme theme)
        {
            if (allThemes.Contains(theme))
            {
                return;
            }
            allThemes.Add(theme);
        }

        public static IList<Theme>GetAllThemes()
        {
            // Returns a new list on each call, so callers can change it without affecting the set;
            // HashSet enumeration order is not guaranteed, so don't rely on Light coming first.
            return allThemes.ToList();
        }

        /// <summary>
        /// Returns null when there is no current theme, when the theme has no provider for type, or
        /// when key is missing. A stored null also comes back as null, so the two cases can't be
        /// told apart.
        /// </summary>
        public static object GetFromCurrentTheme(ThemedControlType type, string key)
        {
            if (currentTheme?.GetControlLookupProvider(type)?.lookup is IDictionary<string, object> dict && dict.TryGetValue(key, out var val))
            {
                return val;
            }
            return null;
        }

        /// <summary>
        /// Writes the same key into both built-in themes with Add semantics: with the default
        /// StringObjectLookup an existing key throws ArgumentException. If the light write succeeds
        /// and the dark one throws, only the light theme holds the value. A theme with no provider
        /// for type is skipped silently.
        /// </summary>
        public static void AddDarkLightObjectToLookup(ThemedControlType type, string key, object light_val, object dark_val)
        {
            // Only null falls back to the light value; an empty string is stored as given, whereas
            // AddIcon and UpdateDarkLightObjectInLookup also treat empty as missing.
            dark_val ??= light_val;
            getLightTheme().AddToControlLookup(type, key, light_val);
            getDarkTheme().AddToControlLookup(type, key, dark_val);
        }

        /// <summary>
        /// Insert-or-overwrite counterpart of AddDarkLightObjectToLookup, because the indexer
        /// replaces an existing key instead of throwing. Example: with type Brush, key "k" and
        /// default "a" but no dark value, both themes store "a"; passing "b" as dark_val stores "a"
        /// in light and "b" in dark.
        /// </summary>
        public static void UpdateDarkLightObjectInLookup(ThemedControlType type, string key, string default_val, string dark_val = "")
        {

            if (string.IsNullOrEmpty(dark_val))
            {
                dark_val = default_val;
            }
            // Null when the theme was built before type was created; that theme is then left
            // untouched rather than failing.
            var lightSetProvider = getLightTheme().GetControlLookupProvider(type);
            if (lightSetProvider != null)
            {
                lightSetProvider.lookup[key] = default_val;
            }

            var darkSetProvider = getDarkTheme().GetControlLookupProvider(type);
            if (darkSetProvider != null)
            {
                darkSetProvider.lookup[key] = dark_val;
            }


        }

        /// <summary>
        /// An empty or null dark_val becomes default_val before the call, so AddIcon("save",
        /// "s.png") stores "s.png" in both themes. As with AddDarkLightObjectToLookup, re-adding an
        /// existing key throws with the default provider.
        /// </summary>
        public static void AddIcon(string key, string default_val, string dark_val = "")
        {
            AddDarkLightObjectToLookup(ThemedControlType.Icon, key, default_val, string.IsNullOrEmpty(dark_val) ? default_val : dark_val);
        }

        /// <summary>
        /// Adds to one theme only, with Add semantics; does nothing if that theme has no Icon
        /// provider.
        /// </summary>
        public static void AddIcon(Theme theme, string key, string val)
        {
            theme.AddToControlLookup(ThemedControlType.Icon, key, val);
        }

        public static void UpdateIcon(string key, string default_val, string dark_val = "")
        {
            UpdateDarkLightObjectInLookup(ThemedControlType.Icon, key, default_val, dark_val);
        }

        /// <summary>
        /// Single-theme insert-or-overwrite; unlike Theme.ModifyControlLookup, it also creates keys
        /// that were not there.
        /// </summary>
        public static void UpdateIcon(Theme theme, string key, string val)
        {
            var lookupProvider = theme.GetControlLookupProvider(ThemedControlType.Icon);
            if (lookupProvider != null)
            {
                lookupProvider.lookup[key] = val;
            }
        }

        /// <summary>
        /// Only swaps the reference. It raises no notification and does not check that the theme is
        /// known. Passing null makes GetFromCurrentTheme return null and makes both IsDarkMode and
        /// IsCurrentThemeDefault false.
        /// </summary>
        public static void ChangeTheme(Theme newMode)
        {
            currentTheme = newMode;
        }
    }

    /// <summary>
    /// Extensible set of the kinds of values a theme stores. Instances come only from the
    /// predefined properties or CreateNew, and each Theme gets one provider per instance registered
    /// at the time it is constructed.
    /// </summary>
    public class ThemedControlType
    {
        protected ThemedControlType(string name) => Name = name;
        /// <summary>
        /// Names are unique case-insensitively: CreateNew("icon") returns null because "Icon"
        /// exists, while CreateNew("Gradient") registers and returns a new type. Themes built
        /// earlier have no provider for the new type until Theme.UpdateControlLookup gives them
        /// one, so writes for it are skipped there.
        /// </summary>
        public static ThemedControlType CreateNew(string name)
        {
            if (FromString(name) == null)
            {
                var newtype = new ThemedControlType(name);
                AllTypes.Add(newtype);
                return newtype;
            }
            return null;
        }

        public string Name { get; }

        // Universal constant controls
        public static ThemedControlType Icon { get; } = new ThemedControlType("Icon");

        // MediaColor represents "Color" from "System.Windows.Media"
        // DrawingColor represents "Color" from "System.Drawing"
        public static ThemedControlType MediaColor { get; } =  new ThemedControlType("Color (media)");
        public static ThemedControlType DrawingColor { get; } = new ThemedControlType("Color (drawing)");

        // MediaPen represents "Pen" from "System.Windows.Media"
        // DrawingPen represents "Pen" from "System.Drawing"
        public static ThemedControlType MediaPen { get; } = new ThemedControlType("Pen (media)");
        public static ThemedControlType DrawingPen { get; } = new ThemedControlType("Pen (drawing)");

        public static ThemedControlType Brush { get; } = new ThemedControlType("Brush");
        public static ThemedControlType Cursor { get; } = new ThemedControlType("Cursor");

        // Resource properties
        public static ThemedControlType ResourceName { get; } = new ThemedControlType("Resource name");

        /// <summary>
        /// Static property initializers run in textual order before this body, so the predefined
        /// types already exist when Initialize lists them.
        /// </summary>
        static ThemedControlType()
        {
            AllTypes = new List<ThemedControlType>();
            Initialize();
        }

        /// <summary>
        /// Restores the registry to the predefined types and drops those made by CreateNew. The
        /// predefined instances keep their identity, so lookups keyed on them stay valid. Themes
        /// already holding providers for dropped types keep them, but FromString no longer finds
        /// those types.
        /// </summary>
        public static void Initialize()
        {
            AllTypes.Clear();
            AllTypes.AddRange(new List<ThemedControlType>
            {
                Icon,

                MediaColor,
                DrawingColor,

                MediaPen,
                DrawingPen,

                Brush,

                Cursor,

                ResourceName
            });
        }

        /// <summary>
        /// Shared by List, FromString and CreateNew. List hands out this same list, not a copy, so
        /// it reflects later changes, and enumerating it while CreateNew adds a type throws.
        /// </summary>
        protected static List<ThemedControlType> AllTypes;

        public static IEnumerable<ThemedControlType> List()
        {
            return AllTypes;
        }

        /// <summary>
        /// Ordinal, case-insensitive match on Name; returns null when nothing matches.
        /// </summary>
        public static ThemedControlType FromString(string roleString)
        {
            return List().FirstOrDefault(r => string.Equals(r.Name, roleString, StringComparison.OrdinalIgnoreCase));
        }

    }

    /// <summary>
    /// Named resource key tagged with the ThemedControlType its value belongs to and with a
    /// sequence number. Equality needs Value, Name and control type to match; the control type is
    /// compared by reference, since ThemedControlType defines no equality.
    /// </summary>
    public class ThemedResourceLookup : IEquatable<ThemedResourceLookup>
    {
        /// <summary>
        /// Iterator that builds the sequence lazily on each enumeration and yields the shared
        /// static instances rather than new ones.
        /// </summary>
        public static IEnumerable<ThemedResourceLookup> List()
        {
            yield return ProgramThemeName;
            yield return ProgramDialogThemeName;
            yield return ProgramThemeColor;
            yield return ProgramTextColor;
            yield return ProgramTextLightColor;
            yield return ProgramTextBoxColor;
            yield return ProgramHeaderColor;
            yield return ProgramBorderColor;
            yield return ProgramBorderColorTwo;
            yield return ProgramHighlightBoxColor;
            yield return ProgramHighlightBoxColorTwo;
            yield return ProgramPressedDownColor;
            yield return ProgramPressedDownColorTwo;
            yield return ProgramHoverColor;
            yield return ProgramScrollBarColor;
            yield return ProgramStageSelectorColor;
            yield return ProgramDialogueBoxColor;
            yield return ProgramBlueTextColor;
            yield return ProgramAnnotationTableHeaderColor;
            yield return ProgramErrorColor;
            yield return ProgramDataGridColumnHeaderStyle;
            yield return ProgramDataGridTypeLabelColor;
            yield return ProgramDataGridSubHeaderColor;
            yield return ProgramDataGridBorderColor;
            yield return ProgramTabControlSelectedTabColor;
            yield return ProgramTabControlInactiveTabColor;
            yield return ProgramTabControlHoveringTabColor;
            yield return ProgramDataGridHighlightColor;

            yield return ViewCubeFace;
            yield return ViewCubeText;
            yield return ViewCubeHighlight;
            yield return ViewCubeRingText;
            yield return ViewCubeEdges;
            yield return CoordinateArrowX;
            yield return CoordinateArrowY;
            yield return CoordinateArrowZ;
            yield return CursorTextColor;
            yield return MeshLinesColor;
            yield return ViewportBackgroundColor;
            yield return NodeElementColor;
            yield return NodeTextColor;
            yield return ConstructionMaterialColor;
            yield return GeneralLineColor;
            yield return ViewportRulers;
            yield return PolylineVertexBrush;
            yield return LabelBackgroundBrush;
            yield return SelectedLabelBrush;

            yield return ViewportGrid;
            yield return PreviewLinePen;
            yield return ViewportRulersPen;
            yield return PolylineVertices;
            yield return SnapPointEntity;
            yield return SnapPointEntityHighlight;
            yield return ConstructionLinesEntityDashes;
            yield return ConstructionLinesEntityMarkers;
            yield return BlueHighlight;
            yield return ErrorPen;
            yield return GreyDashPen;
        }


        /// <summary>
        /// Declared before the static properties, so it is 0 when their initializers run in textual
        /// order. ProgramThemeName gets Value 0, ProgramMenuThemeName 1, ProgramDialogThemeName 2,
        /// and ProgramThemeColor 5. Inserting or moving a declaration renumbers every later one.
        /// </summary>
        private static int valCounter = 0;

        // ThemedResourcesProperties
        public static ThemedResourceLookup ProgramThemeName { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.ResourceName, "ProgramThemeName");
        public static ThemedResourceLookup ProgramMenuThemeName { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.ResourceName, "ProgramMenuThemeName");
        public static ThemedResourceLookup ProgramDialogThemeName { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.ResourceName, "ProgramDialogThemeName");
        public static ThemedResourceLookup ProgramToolbarThemeName { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.ResourceName, "ProgramToolbarThemeName");
        public static ThemedResourceLookup ProgramDXGridThemeName { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.ResourceName, "ProgramDXGridThemeName");

        // ThemeResourceUIElements
        // Brushes
        public static ThemedResourceLookup ProgramThemeColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramThemeColor");
        public static ThemedResourceLookup ProgramTextColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramTextColor");
        public static ThemedResourceLookup ProgramTextLightColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramTextLightColor");
        public static ThemedResourceLookup ProgramTextBoxColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramTextBoxColor");
        public static ThemedResourceLookup ProgramHeaderColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramHeaderColor");
        public static ThemedResourceLookup ProgramBorderColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramBorderColor");
        public static ThemedResourceLookup ProgramBorderColorTwo { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramBorderColorTwo");
        public static ThemedResourceLookup ProgramHighlightBoxColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramHighlightBoxColor");
        public static ThemedResourceLookup ProgramHighlightBoxColorTwo { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramHighlightBoxColorTwo");
        public static ThemedResourceLookup ProgramPressedDownColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramPressedDownColor");
        public static ThemedResourceLookup ProgramPressedDownColorTwo { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramPressedDownColorTwo");
        public static ThemedResourceLookup ProgramHoverColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramHoverColor");
        public static ThemedResourceLookup ProgramScrollBarColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramScrollBarColor");
        public static ThemedResourceLookup ProgramStageSelectorColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramStageSelectorColor");
        public static ThemedResourceLookup ProgramDialogueBoxColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramDialogueBoxColor");
        public static ThemedResourceLookup ProgramBlueTextColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramBlueTextColor");
        public static ThemedResourceLookup ProgramAnnotationTableHeaderColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramAnnotationTableHeaderColor");
        public static ThemedResourceLookup ProgramErrorColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramErrorColor");
        public static ThemedResourceLookup ProgramDataGridColumnHeaderStyle { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramDataGridColumnHeaderStyle");
        public static ThemedResourceLookup ProgramDataGridTypeLabelColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramDataGridTypeLabelColor");
        public static ThemedResourceLookup ProgramDataGridSubHeaderColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramDataGridSubHeaderColor");
        public static ThemedResourceLookup ProgramDataGridBorderColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramDataGridBorderColor");
        public static ThemedResourceLookup ProgramTabControlSelectedTabColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramTabControlSelectedTabColor");
        public static ThemedResourceLookup ProgramTabControlInactiveTabColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramTabControlInactiveTabColor");
        public static ThemedResourceLookup ProgramTabControlHoveringTabColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramTabControlHoveringTabColor");
        public static ThemedResourceLookup ProgramDataGridHighlightColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ProgramDataGridHighlightColor");

        public static ThemedResourceLookup ViewCubeFace { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ViewCubeFace");
        public static ThemedResourceLookup ViewCubeText { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ViewCubeText");
        public static ThemedResourceLookup ViewCubeHighlight { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ViewCubeHighlight");
        public static ThemedResourceLookup ViewCubeRingText { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ViewCubeRingText");
        public static ThemedResourceLookup ViewCubeEdges { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ViewCubeEdges");
        public static ThemedResourceLookup CoordinateArrowX { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "CoordinateArrowX");
        public static ThemedResourceLookup CoordinateArrowY { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "CoordinateArrowY");
        public static ThemedResourceLookup CoordinateArrowZ { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "CoordinateArrowZ");
        public static ThemedResourceLookup CursorTextColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "CursorTextColor");
        public static ThemedResourceLookup MeshLinesColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "MeshLinesColor");
        public static ThemedResourceLookup ViewportBackgroundColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ViewportBackgroundColor");
        public static ThemedResourceLookup NodeElementColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "NodeElementColor");
        public static ThemedResourceLookup NodeTextColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "NodeTextColor");
        public static ThemedResourceLookup ConstructionMaterialColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ConstructionMaterialColor");
        public static ThemedResourceLookup GeneralLineColor { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "GeneralLineColor");
        public static ThemedResourceLookup ViewportRulers { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "ViewportRulers");
        public static ThemedResourceLookup PolylineVertexBrush { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "PolylineVertexBrush");
        public static ThemedResourceLookup LabelBackgroundBrush { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "LabelBackgroundBrush");
        public static ThemedResourceLookup SelectedLabelBrush { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.Brush, "SelectedLabelBrush");


        // Pens
        public static ThemedResourceLookup ViewportGrid { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "ViewportGrid");
        public static ThemedResourceLookup PreviewLinePen { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "PreviewLinePen");
        public static ThemedResourceLookup ViewportRulersPen { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "ViewportRulersPen");
        public static ThemedResourceLookup PolylineVertices { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "PolylineVertices");
        public static ThemedResourceLookup SnapPointEntity { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "SnapPointEntity");
        public static ThemedResourceLookup SnapPointEntityHighlight { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "SnapPointEntityHighlight");
        public static ThemedResourceLookup ConstructionLinesEntityDashes { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "ConstructionLinesEntityDashes");
        public static ThemedResourceLookup ConstructionLinesEntityMarkers { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "ConstructionLinesEntityMarkers");
        public static ThemedResourceLookup BlueHighlight { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "BlueHighlight");
        public static ThemedResourceLookup ErrorPen { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "ErrorPen");
        public static ThemedResourceLookup GreyDashPen { get; } = new ThemedResourceLookup(valCounter++, ThemedControlType.MediaPen, "GreyDashPen");

        /// <summary>
        /// Stores the three parts as given; the static properties pass valCounter++ as val.
        /// </summary>
        public ThemedResourceLookup(int val, ThemedControlType themedControlType, string name)
        {
            this.themedControlType = themedControlType;
            Name = name;
            Value = val;
        }

        public ThemedControlType themedControlType { get; }
        public string Name { get; }
        public int Value { get; }

        public bool Equals(ThemedResourceLookup other)
        {
            // The other != null check goes through the overloaded operator, which for a non-null
            // other calls other.Equals(null). That nested call evaluates null != null, which
            // operator == answers directly, so the recursion stops after one step.
            return other != null && this.Value == other.Value && 
                this.Name == other.Name 
                && themedControlType == other.themedControlType;
        }

        public override bool Equals(object obj) => Equals(obj as ThemedResourceLookup);
        /// <summary>
        /// Two nulls are equal, and null against non-null is not; otherwise the result comes from
        /// Equals.
        /// </summary>
        public static bool operator ==(ThemedResourceLookup obj1, ThemedResourceLookup obj2)
        {
            if (obj1 is null)
            {
                return obj2 is null;
            }
            return obj1.Equals(obj2);
        }
        public static bool operator !=(ThemedResourceLookup obj1, ThemedResourceLookup obj2) => !(obj1 == obj2);
        /// <summary>
        /// Hashes the same three members that Equals compares, so equal lookups produce equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode() => (Name, Value, themedControlType).GetHashCode();
    }

    /// <summary>
    /// Named set of per-control-type, string-keyed lookups. The built-in Light and Dark instances,
    /// plus any made by CreateNew, form a static registry that FromString searches
    /// case-insensitively.
    /// </summary>
    public class Theme
    {
        /// <summary>
        /// Each theme owns its own dictionary, and its ThemedControlType keys are compared by
        /// reference.
        /// </summary>
        protected Dictionary<ThemedControlType, IStringKeyLookupProvider> controlLookup { get; set; } = new();

        /// <summary>
        /// Snapshots ThemedControlType.List() at construction, giving each type registered at that
        /// moment its own empty StringObjectLookup; types created later get no entry. This public
        /// constructor does not register the theme, so FromString won't find it.
        /// </summary>
        public Theme(string name)
        {
            Name = name;

            controlLookup.Clear();
            foreach (var type in ThemedControlType.List())
            {
                controlLookup.Add(type, new StringObjectLookup());
            }
        }
        /// <summary>
        /// Registers and returns a new theme unless the name already exists case-insensitively, in
        /// which case it returns null. ThemeControl's set learns of the theme only through AddTheme
        /// or ThemeControl.Initialize.
        /// </summary>
        public static Theme CreateNew(string name)
        {
            if (FromString(name) == null)
            {
                var newtype = new Theme(name);
                AllTypes.Add(newtype);
                return newtype;
            }
            return null;
        }
        public string Name { get; }

        /// <summary>
        /// Adds or replaces the provider for type. This is how a theme gains a provider for a type
        /// created after it, or shares one provider object with another theme.
        /// </summary>
        public void UpdateControlLookup(ThemedControlType type, IStringKeyLookupProvider provider)
        {
            controlLookup[type] = provider;
        }

        /// <summary>
        /// Add semantics: nothing happens without a provider, and with the default
        /// StringObjectLookup an existing key throws.
        /// </summary>
        public void AddToControlLookup(ThemedControlType type, string key, object val)
        {
            if (controlLookup.TryGetValue(type, out var provider))
            {
                provider.lookup.Add(key, val);
            }
        }

        /// <summary>
        /// Changes only keys that already exist; unknown types or keys are ignored without error.
        /// </summary>
        public void ModifyControlLookup(ThemedControlType type, string key, object val)
        {
            if (controlLookup.TryGetValue(type, out var provider) && provider.lookup.ContainsKey(key))
            {
                provider.lookup[key] = val;
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the type has no provider, which the ThemeControl
        /// helpers check for.
        /// </summary>
        public IStringKeyLookupProvider GetControlLookupProvider(ThemedControlType type)
        {
            if (controlLookup.TryGetValue(type, out var provider))
            {
                return provider;
            }
            return null;
        }

        public static Theme LightTheme { get; } = new Theme("Light");
        public static Theme DarkTheme { get; } = new Theme("Dark");
        /// <summary>
        /// LightTheme and DarkTheme initializers run before this body, so both exist when
        /// InitializeThemes adds them.
        /// </summary>
        static Theme()
        {
            AllTypes = new List<Theme>();
            InitializeThemes();
        }

        /// <summary>
        /// Resets the registry to Light and Dark and drops themes made by CreateNew. ThemeControl's
        /// set is not updated until ThemeControl.Initialize runs.
        /// </summary>
        public static void InitializeThemes()
        {
            AllTypes.Clear();
            AllTypes.AddRange(new List<Theme>
            {
                LightTheme,
                DarkTheme
            });
        }

        protected static List<Theme> AllTypes;

        public static IEnumerable<Theme> List()
        {
            return AllTypes;
        }

        /// <summary>
        /// Same ordinal, case-insensitive match as ThemedControlType.FromString; only registered
        /// themes are found.
        /// </summary>
        public static Theme FromString(string roleString)
        {
            return List().FirstOrDefault(r => string.Equals(r.Name, roleString, StringComparison.OrdinalIgnoreCase));
        }
    }
}
