/*
 * A text box that offers location suggestions in a popup list taken from its control template.
 * Empty text shows the saved address history, text shaped like a latitude/longitude pair shows one
 * parsed coordinate entry, and other text runs an address lookup on a background task and lists
 * the matching addresses. Typing goes through OnTextChanged to UpdateResults, which picks the
 * SuggestionMode, fills AutoCompleteList and opens or closes the popup through showSuggestions.
 * The manualSet and suggestionsBypassed flags keep text set in code and the Enter key from
 * reopening the list. GetLocation turns the text into a GeoLocation using the current mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using log4net;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Media.TextFormatting;
using System.ComponentModel;
using VALVAVAN.ERG.Logic.Mapping;
using VALVAVAN.ERG.GuiLayer.Properties;
using VALVAVAN.ERG.GuiLayer.Util;
using VALVAVAN.ERG.Logic.Util;

namespace VALVAVAN.ERG.GuiLayer.Mapping.AutoComplete
{
    /// <summary>
    /// Interaction logic for LocationSearchTextBox.xaml
    /// </summary>
    public partial class LocationSearchTextBox : TextBox
    {
        const int MAX_SUGGESTIONS = 50;
        public enum SuggestionMode {unspecified, history, addressSearch, latLon};

        static private readonly ILog logger = LogManager.GetLogger(typeof(LocationSearchTextBox));
        
        /// <summary>
        /// The separator is read from the current culture on every access, so the regex below
        /// follows culture changes. If the culture lookup throws, the invariant separator is used.
        /// </summary>
        static private string decimalSeparator { get
        {
            try
            {
                return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            }
            catch
            {
                return CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
            }
        } }

        //probably won't ever do anything like thousands separator in the foreseeable future, so this exists for code completeness-type reasons
        static private string groupSeparator
        {
            get
            {
                try
                {
                    return CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator;
                }
                catch
                {
                    return CultureInfo.InvariantCulture.NumberFormat.NumberGroupSeparator;
                }
            }
        }

        /// <summary>
        /// These are the characters that may split latitude from longitude. The decimal separator
        /// is removed from them at the point of use.
        /// </summary>
        static private List<string> mAcceptedListSeparators = new List<string> { ",", " ", ";" };

        //remove the current decimal separator from the default list, then join them together
        static private string acceptedListSeparators
        {
            get
            {
                List<string> copiedSeparatorList = new List<string>(mAcceptedListSeparators);
  
                // Without this removal, a culture whose decimal separator is a comma would also
                // accept the comma as the list separator. In that case the character class keeps
                // only space and semicolon; with a "." separator it stays ", ;".
                copiedSeparatorList.RemoveAll(separator => separator == decimalSeparator); 
                
                string joinedString = "";
                foreach (string separator in copiedSeparatorList)
                {
                    joinedString += separator;
                }

                return joinedString;
            }
        }
        
        static private Regex latLonRegex
        {
            get
            {
                // The pattern captures two numbers, each with an optional sign, one to three
                // integer digits and the decimal separator, joined by one accepted separator plus
                // optional spaces. The first number must contain the separator but the second need
                // not. With ".", "45.5, -122" matches with groups "45.5" and "-122", while "45,
                // -122" does not match.
                return new Regex("^([-+]?\\d{1,3}" + Regex.Escape(decimalSeparator) +"\\d*)[" + acceptedListSeparators + "][ ]*([-+]?\\d{1,3}"
                + Regex.Escape(decimalSeparator) + "?\\d*)$");
            }
        }
       

        /// <summary>
        /// The template parts are looked up by name on each access and are null until the template
        /// has been applied.
        /// </summary>
        private Popup Popup
        {
            get
            {
                return Template.FindName("PART_Popup", this) as Popup;
            }
        }

        private ListBox ItemList
        {
            get
            {
                return Template.FindName("PART_ItemList", this) as ListBox;
            }
        }

        private ScrollViewer Host
        {
            get
            {
                return Template.FindName("PART_ContentHost", this) as ScrollViewer;
            }
        }

        private TextBlock Header
        {
            get
            {
                return Template.FindName("PART_Header", this) as TextBlock;
            }
        }

        //set to true when we don't want it to suggest anything
        public bool SuppressSuggestions { get; set; }

        #region Autocomplete List
        /// <summary>
        /// autocomplete list, or data used for when it's not returned from the webcall
        /// </summary>
        private List<string> autoCompleteList = new List<string>();

        /// <summary>
        /// gets or sets the autocomplete list, which populates the listbox when open
        /// </summary>

        //whenever it's set, although it should really only happen once, this sets the items in the list to the items in it.
        public List<string> AutoCompleteList { 
            get 
            {
                return autoCompleteList;
            }

            // When the list box part is missing, the assignment is dropped entirely and the
            // previous list stays in place.
            set
            {
                if (ItemList != null)
                {
                    ItemList.Items.Clear();

                    // A list value is kept by reference and copied item by item into the list box.
                    // A null value, as a lookup returning null delivers, empties the current list,
                    // so showSuggestions then closes the popup.
                    if (value != null)
                    {
                        autoCompleteList = value;
                        foreach (string item in autoCompleteList)
                        {
                            ItemList.Items.Add(item);
                        }
                    } else
                    {
                        autoCompleteList.Clear();
                    }
                }
            }
        }

        #endregion
        #region header labels

        private bool hasHeader = true;
        /// <summary>
        /// Setting this also shows or collapses the header text block, so it needs the applied
        /// template.
        /// </summary>
        private bool HasHeader {
            get { return hasHeader; }
            set {
                hasHeader = value;
                Header.Visibility = hasHeader ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        private bool mIsTemplateApplied;
        /// <summary>
        /// This holds the mode chosen by the latest UpdateResults or ShowHistory call; GetLocation
        /// uses it unless a mode is passed in.
        /// </summary>
        private SuggestionMode suggestionMode = SuggestionMode.history;

        // Universal code-------------------------------------
        #region Universal code
        public LocationSearchTextBox()
        {
            InitializeComponent();

            // Any settings property change reloads, which empties the suggestion list and closes
            // the popup.
            Util.VisiblePropertyChangedEventManager.AddPropertyChangedSubscription(this, ErgProperties.ErgSettings, Settings_PropertyChanged, null);
            
            IsVisibleChanged += (d, e) =>
            {
                if (IsVisible)
                {
                    ReloadHistory();
                }
            };
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mIsTemplateApplied = true;

            // The handlers are attached here rather than in the constructor because they use the
            // list box and popup from the template.
            Loaded += LocationSearchTextBox_Loaded;
            PreviewKeyDown += LocationSearchTextBox_PreviewKeyDown;
            GotKeyboardFocus += LocationSearchTextBox_GotKeyboardFocus;
            LostKeyboardFocus += LocationSearchTextBox_LostKeyboardFocus;

            ItemList.PreviewMouseDown += ItemList_PreviewMouseDown;
            ItemList.KeyDown += ItemList_KeyDown;

            ItemList.Items.SortDescriptions.Add(new SortDescription());
            // At first the list holds the stored history list itself, not the copy that
            // ShowHistory uses.
            AutoCompleteList = ErgProperties.ErgSettings.ProtMapSettings.MapAddressList;
            Header.Text = Properties.Resources.LocationDropdownHistoryHeader;

            var window = Window.GetWindow(Popup);

            if (window != null)
            {
                // Moving the offset away and back makes the popup recompute its placement, so it
                // stays under the box when the window moves or resizes.
                window.LocationChanged += delegate
                {
                    // This triggers binding refresh
                    var offset = Popup.HorizontalOffset;
                    Popup.HorizontalOffset = offset + 1;
                    Popup.HorizontalOffset = offset;
                };

                window.SizeChanged += delegate (object sender, SizeChangedEventArgs args)
                {
                    // This triggers binding refresh
                    double offset = Popup.HorizontalOffset;
                    Popup.HorizontalOffset = offset + 1;
                    Popup.HorizontalOffset = offset;
                };

            }
        }

        /// <summary>
        /// The address moves to the front without duplicates. With history ["A","B","C"], adding
        /// "B" gives ["B","A","C"], and adding "D" gives ["D","A","B","C"]. The list box shown to
        /// the user is not refreshed here.
        /// </summary>
        public void AddToHistory(GeoLocation newLocation)
        {
            //remove the entry if it's already there, then add it to the top of the list
            if (ErgProperties.ErgSettings.ProtMapSettings.MapAddressList.Contains(newLocation.Address))
                ErgProperties.ErgSettings.ProtMapSettings.MapAddressList.Remove(newLocation.Address);

            ErgProperties.ErgSettings.ProtMapSettings.MapAddressList.Insert(0,newLocation.Address);

            //save all the settings at once
            Properties.Settings.Default.Save();     
        }
      
        /// <summary>
        /// Shows history when we you've brought up the dropdown.
        /// </summary>
        public void ShowHistory()
        {
            // The list is filled from a copy of the stored history, so later changes to
            // AutoCompleteList leave the saved history intact.
            suggestionMode = SuggestionMode.history;
            Header.Text = Properties.Resources.LocationDropdownHistoryHeader;
            HasHeader = true;
            AutoCompleteList = ErgProperties.ErgSettings.ProtMapSettings.MapAddressList.ToList();

            showSuggestions();
        }

        public void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {    
            ReloadHistory();
        }

        /// <summary>
        /// The list is left empty rather than refilled, so showSuggestions closes the popup.
        /// History comes back through ShowHistory, for example once the text is empty or only
        /// spaces.
        /// </summary>
        public void ReloadHistory()
        {
            AutoCompleteList = new List<string>();   
            showSuggestions();
        }

        /// <summary>
        /// Analyzes the suggestion and returns a GeoLocation. Allows the explicit setting of the
        /// suggestion mode. Normally it just uses the currently-set mode in the text box.
        /// </summary>
        public GeoLocation GetLocation(string CurrentText = null, SuggestionMode analysisMode = SuggestionMode.unspecified) {

            // Without arguments, the text box's Text and the mode from the last update are used.
            string locationString = CurrentText == null ? Text : CurrentText;

            SuggestionMode useMode = analysisMode == SuggestionMode.unspecified ?
                suggestionMode : analysisMode;


            GeoLocation newLocation = null;


            // History and address modes both geocode the text as an address. Lat/lon mode builds
            // the location from the two captured numbers without a lookup, and returns null if
            // building it throws.
            switch(useMode)
            {
                case SuggestionMode.history:
                case SuggestionMode.addressSearch:
                    newLocation = GeoLocation.GetLatLongFromAddress(locationString);
                    break;
                case SuggestionMode.latLon:
                    try
                    {
                        // UpdateResults reaches this branch only after latLonRegex.IsMatch has
                        // succeeded, so the groups hold the numbers as typed, for example "45.5"
                        // and "-122".
                        Match match = latLonRegex.Match(locationString);
                        if (match != null && match.Groups.Count == 3)
                        {
                            newLocation = new GeoLocation()
                            {
                                UseAddress = false,
                                Latitude = match.Groups[1].Value,
                                Longitude = match.Groups[2].Value
                            };
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("Out of range latitude/longitude detected", ex);
                    }
                    break;
                default:
                    newLocation = new GeoLocation() { Address = locationString, UseAddress = true };
                    break;
            }
            
            return newLocation;

        }
        #endregion

        #region Autocomplete UI Events

        /// <summary>
        /// Text passed to SetText before the control was loaded is applied here; only the last such
        /// text is kept.
        /// </summary>
        private void LocationSearchTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (delayedLocationString != null)
            {
                SetText(delayedLocationString);
                delayedLocationString = null;
            }
        }

        private void LocationSearchTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Down moves focus from the text into the list and selects its first entry, unless the
            // key already comes from a list item.
            if (e.Key == Key.Down && ItemList.Items.Count > 0 && !(e.OriginalSource is ListBoxItem))
            {
                ItemList.Focus();
                ItemList.SelectedIndex = 0;

                var item = ItemList.ItemContainerGenerator.ContainerFromIndex(ItemList.SelectedIndex) as ListBoxItem;
                // The container for index 0 exists only while the list is showing its items; when
                // it doesn't, the focus stays on the list.
                item?.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                Popup.IsOpen = false;
                ItemList.SelectedItem = null;
                Keyboard.ClearFocus();
            }
            else if (e.Key == Key.Return)
            {
                Popup.IsOpen = false;
                // The pending background search will see this flag, reset it, and not reopen the
                // list. A new search clears it.
                suggestionsBypassed = true;
            }
        }

        /// <summary>
        /// This is set before Text is assigned in code. OnTextChanged then skips the search, and
        /// the next showSuggestions call keeps the popup closed and clears the flag, so one change
        /// made in code never reopens the list.
        /// </summary>
        private bool manualSet;
        private bool suggestionsBypassed;

        // Hide autocomplete when no focus
        private void LocationSearchTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.OriginalSource.Equals(this))
                showSuggestions();
        }

        private void LocationSearchTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The popup stays open while the focused element is the list or one of its items.
            if (e.OriginalSource.Equals(this) && !(Keyboard.FocusedElement is ListBoxItem) && !(Keyboard.FocusedElement is ListBox))
                Popup.IsOpen = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (mIsTemplateApplied && !manualSet)
                UpdateResults();
        }

        private void ItemList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is ListBoxItem)
            {
                ListBoxItem item = e.OriginalSource as ListBoxItem;

                // Return on an item copies it into the box with manualSet set, so the text change
                // starts no new search.
                if (e.Key == Key.Return)
                {
                    manualSet = true;
                    Text = item.Content as string;
                    Popup.IsOpen = false;
                }
                else if (e.Key == Key.Up && ItemList.SelectedIndex == 0)
                {
                    item.IsSelected = false;
                    Keyboard.Focus(this);
                }
                else if (e.Key != Key.Up && e.Key != Key.Down) 
                    e.Handled = true; // If user continues to type filter by adding text in code
            }
        }

        private void ItemList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click on an entry's text copies it into the box, closes the list, then raises a
            // bubbling KeyDown for Return on the box, so outside Enter handlers run.
            // PreviewKeyDown is not raised, so this class's own Return handling does not run.
            if (e.LeftButton == MouseButtonState.Pressed && e.OriginalSource is TextBlock)
            {
                TextBlock verifiedTextBlock = e.OriginalSource as TextBlock;
                if (verifiedTextBlock != null)
                {
                    manualSet = true;
                    Text = verifiedTextBlock.Text;
                    Popup.IsOpen = false;
                    e.Handled = true;

                    //raise an "Enter" keypress
                    RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, PresentationSource.FromVisual(this), 0, Key.Return)
                        { RoutedEvent = Keyboard.KeyDownEvent });
                }
            }
        }

        private string delayedLocationString;
        /// <summary>
        /// Once the control is loaded, this sets the text without the automatic search, then runs
        /// UpdateResults and the callback. Before loading, only the text is stored for the Loaded
        /// handler; the callback is not kept and never runs on that path.
        /// </summary>
        public void SetText(string newText, Action callback = null ) 
        {
            if (IsLoaded)
            {
                manualSet = true;
                Text = newText;

                UpdateResults();
                if (callback != null)
                    callback.Invoke();
            }
            else
            {
                delayedLocationString = newText;
            }
            
        }
        #endregion
        #region Autocomplete Worker Methods
        /// <summary>
        /// display the dropdown if we have suggestions
        /// </summary>
        private void showSuggestions()
        {
            // The popup opens only when suggestions are not suppressed, no change made in code is
            // pending and the list has entries. A pending manualSet is cleared either way.
            if (mIsTemplateApplied)
            {
                if (!SuppressSuggestions && !manualSet && AutoCompleteList.Count > 0)
                    Popup.IsOpen = true;
                else
                    Popup.IsOpen = false;

                if (manualSet)
                    manualSet = false;
            }
            
        }

        private void UpdateResults()
        {
            string currentText = Text;

            // Empty or spaces-only text, such as "   ", shows history instead of searching.
            if (currentText.Replace(" ","").Length > 0)
            {
                //whenever we're looking at a LatLon, highlight that
                if (latLonRegex.IsMatch(currentText) && GetLocation(currentText,SuggestionMode.latLon) != null)
                {
                    Console.WriteLine("GetLocation(currentText) is " + GetLocation(currentText));

                    suggestionMode = SuggestionMode.latLon;
                    Header.Text = Properties.Resources.LocationDropdownLatLonHeader;
                    HasHeader = true;
                    // The mode was set just above, so GetLocation without a mode argument parses
                    // as lat/lon here.
                    AutoCompleteList = new List<string> { GetLocation(currentText).ToString() };
                    showSuggestions();
                }
                else
                {
                    suggestionMode = SuggestionMode.addressSearch; // we no longer have that menu item, so this just gets set to this mode and the usual dropdown is there
                    HasHeader = false;
                    // The list stays empty and the popup closed until the background search
                    // returns.
                    AutoCompleteList = new List<string>();
                    Popup.IsOpen = false;
                    FindLocationMatches(currentText);
                }
                
            }
            else
            {
                ShowHistory();
            }
        }

        private void FindLocationMatches(string searchText)
        {
            if (searchText.Length > 0)
            {
                suggestionsBypassed = false;
                // The lookup runs on a worker task, and its result is applied on the UI thread
                // through the dispatcher.
                Task.Run(() =>
                {
                    List<GeoLocation> locations = GeoLocation.GetLatLongsFromAddress(searchText);
                    List<string> results = locations?.Select(address => address.Address).ToList();

                    this.Dispatcher.Invoke(() =>
                    {
                        // Results are dropped when the text has changed in the meantime. If "Ma"
                        // was searched and the box holds "Mai" by the time it returns, only the
                        // "Mai" search can fill the list.
                        if (searchText == Text)
                        {
                            // Check if search should be bypassed - actually, this is important for safety, because
                            // it prevents opening the list when the Enter key is hit.
                            if (suggestionsBypassed)
                            {
                                suggestionsBypassed = false;
                                return;
                            } else {
                                AutoCompleteList = results;
                                showSuggestions();
                            }
                        }
                    });
                });
            }
        }

        #endregion

    }
}
