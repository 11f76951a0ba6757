/*
 * Creates the application's shared WPF routed commands and exposes them as static, get-only
 * properties. A static constructor fills every property once, before any of them is first read.
 * Each command gets a display text, a name and this class as owner from the paired constants
 * below. The class only creates the command objects; what each one does is decided by whatever
 * command bindings handle it.
 */
using System.Windows.Input;
namespace VALVAVAN.ERG.GuiLayer.Controls {
    /// <summary>
    /// Holds no instance state; every member is static, so callers use the class only through its
    /// properties.
    /// </summary>
    public class ErgCommands {

        public static RoutedUICommand Share { get; }
        public static RoutedUICommand ExportKml { get; }
        public static RoutedUICommand PrintContent { get; }
        public static RoutedUICommand ShowNotifications { get; }
        /// <summary>
        /// Typed as RoutedCommand, like the tab, search and browse commands below, though the
        /// static constructor stores a RoutedUICommand in each one; code that needs the Text
        /// through this property has to cast.
        /// </summary>
        public static RoutedCommand ResetMaterialHistory { get; }

        public static RoutedCommand NewTab { get; }
        public static RoutedCommand CloseTab { get; }
        public static RoutedCommand CloseOtherTabs { get; }
        public static RoutedCommand ResetTabs { get; }
        public static RoutedCommand TileHor { get; }
        public static RoutedCommand TileVert { get; }
        public static RoutedCommand FlattenTabs { get; }

        public static RoutedCommand SearchId { get; }
        public static RoutedCommand SearchPlacard { get; }
        public static RoutedCommand SearchRailCar { get; }
        public static RoutedCommand SearchRoadTrailer { get; }

        public static RoutedCommand BrowseGuide { get; }
        public static RoutedCommand BrowseRef { get; }
        
        public static RoutedUICommand UpdateCheck { get; }
        public static RoutedUICommand About { get; }

        /// <summary>
        /// Each pair gives one command its Name (the first constant) and its Text (the second); a
        /// WPF MenuItem bound to the command shows the Text as its header when it sets no header of
        /// its own.
        /// </summary>
        const string SHARE_NAME = "Share";
        const string SHARE_TEXT = "Share";

        const string KML_NAME = "ExportKml";
        const string KML_TEXT = "Export KML";

        const string PRINT_NAME = "PrintContent";
        const string PRINT_TEXT = "Print";

        const string NOTIFY_NAME = "ShowNotifications";
        const string NOTIFY_TEXT = "Notifications";
        /// <summary>
        /// The Name given here is ResetHistory, not the property name ResetMaterialHistory, so code
        /// that matches on Command.Name must use this string.
        /// </summary>
        const string RESET_MAT_HISTORY_NAME = "ResetHistory";
        const string RESET_MAT_HISTORY_TEXT = "Reset Material History";

        const string NEW_TAB_NAME = "NewTab";
        const string NEW_TAB_TEXT = "New Tab";

        const string CLOSE_TAB_NAME = "CloseTab";
        const string CLOSE_TAB_TEXT = "Close Tab";

        const string CLOSE_OTHER_TABS_NAME = "CloseOtherTabs";
        const string CLOSE_OTHER_TABS_TEXT = "Close Other Tab";

        const string TILE_HOR_NAME = "TileHor";
        const string TILE_HOR_TEXT = "Tile Tabs Horizontally";

        const string TILE_VERT_NAME = "TileVert";
        const string TILE_VERT_TEXT = "Tile Tabs Vertically";

        const string FLATTEN_TABS_NAME = "FlattenTabs";
        const string FLATTEN_TABS_TEXT = "Flatten Tabs";

        const string RESET_TABS_NAME = "ResetTabs";
        const string RESET_TABS_TEXT = "Reset Tabs";

        const string SEARCH_ID_NAME = "SearchId";
        const string SEARCH_ID_TEXT = "Name or UN";

        const string SEARCH_PLACARD_NAME = "SearchPlacard";
        const string SEARCH_PLACARD_TEXT = "Placard";

        const string SEARCH_RAIL_CAR_NAME = "SearchRailCar";
        const string SEARCH_RAIL_CAR_TEXT = "Rail Car";

        const string SEARCH_ROAD_TRAILER_NAME = "SearchRoadTrailer";
        const string SEARCH_ROAD_TRAILER_TEXT = "Road Trailer";

        const string BROWSE_GUIDE_NAME = "BrowseGuide";
        const string BROWSE_GUIDE_TEXT = "Guide Pages";

        const string BROWSE_REF_NAME = "BrowseRef";
        const string BROWSE_REF_TEXT = "Reference Pages...";

        const string UPDATE_NAME = "UpdateCheck";
        const string UPDATE_TEXT = "Check for Updates";

        const string ABOUT_NAME = "About";
        const string ABOUT_TEXT = "About/Disclaimer";

        /// <summary>
        /// Runs once, before the first access to any static member, so every property is non-null
        /// from its first read. The constants it reads are compile-time values, so their place in
        /// the file does not matter. No input gestures are passed, so each command's InputGestures
        /// collection starts empty.
        /// </summary>
        static ErgCommands() {
            // Argument order is text, then name, then owner type. For Share both strings are
            // equal, but swapping them for ExportKml would show the label "ExportKml" instead of
            // "Export KML".
            Share = new RoutedUICommand(SHARE_TEXT, SHARE_NAME, typeof(ErgCommands));
            ExportKml = new RoutedUICommand(KML_TEXT, KML_NAME, typeof(ErgCommands));
            PrintContent = new RoutedUICommand(PRINT_TEXT, PRINT_NAME, typeof(ErgCommands));
            ShowNotifications = new RoutedUICommand(NOTIFY_TEXT, NOTIFY_NAME, typeof(ErgCommands));
            ResetMaterialHistory = new RoutedUICommand(RESET_MAT_HISTORY_TEXT, RESET_MAT_HISTORY_NAME, typeof(ErgCommands));

            NewTab = new RoutedUICommand(NEW_TAB_TEXT, NEW_TAB_NAME, typeof(ErgCommands));
            CloseTab = new RoutedUICommand(CLOSE_TAB_TEXT, CLOSE_TAB_NAME, typeof(ErgCommands));
            CloseOtherTabs = new RoutedUICommand(CLOSE_OTHER_TABS_TEXT, CLOSE_OTHER_TABS_NAME, typeof(ErgCommands));
            TileHor = new RoutedUICommand(TILE_HOR_TEXT, TILE_HOR_NAME, typeof(ErgCommands));
            TileVert = new RoutedUICommand(TILE_VERT_TEXT, TILE_VERT_NAME, typeof(ErgCommands));
            FlattenTabs = new RoutedUICommand(FLATTEN_TABS_TEXT, FLATTEN_TABS_NAME, typeof(ErgCommands));
            ResetTabs = new RoutedUICommand(RESET_TABS_TEXT, RESET_TABS_NAME, typeof(ErgCommands));

            SearchId = new RoutedUICommand(SEARCH_ID_TEXT, SEARCH_ID_NAME, typeof(ErgCommands));
            SearchPlacard = new RoutedUICommand(SEARCH_PLACARD_TEXT, SEARCH_PLACARD_NAME, typeof(ErgCommands));
            SearchRailCar = new RoutedUICommand(SEARCH_RAIL_CAR_TEXT, SEARCH_RAIL_CAR_NAME, typeof(ErgCommands));
            SearchRoadTrailer = new RoutedUICommand(SEARCH_ROAD_TRAILER_TEXT, SEARCH_ROAD_TRAILER_NAME, typeof(ErgCommands));

            BrowseGuide = new RoutedUICommand(BROWSE_GUIDE_TEXT, BROWSE_GUIDE_NAME, typeof(ErgCommands));
            BrowseRef = new RoutedUICommand(BROWSE_REF_TEXT, BROWSE_REF_NAME, typeof(ErgCommands));

            // UpdateCheck and About are exposed as RoutedUICommand, like the first four commands,
            // so their Text can be read without a cast.
            UpdateCheck = new RoutedUICommand(UPDATE_TEXT, UPDATE_NAME, typeof(ErgCommands));
            About = new RoutedUICommand(ABOUT_TEXT, ABOUT_NAME, typeof(ErgCommands));
        }
    }
}
