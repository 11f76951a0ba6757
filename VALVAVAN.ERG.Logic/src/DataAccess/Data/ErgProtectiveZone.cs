using VALVAVAN.ERG.Logic.DataAccess.Util;
using VALVAVAN.ERG.Logic.Mapping;
using VALVAVAN.ERG.Logic.Util;
using VALVAVAN.ERG.Logic.Formatters;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using static VALVAVAN.ERG.Logic.Util.UFLocale;

namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
  /// <summary>
  /// This is the first class that the UI developers use to:
  /// 
  /// * request protective distance results
  /// 
  /// Essentially this class: 
  /// * generates a list of possible distances that the UI code can query for possible distances
  /// * selects a ProtectiveDistance to display to the UI
  /// * calculates the worst case protective distance for 'Table 3' of the ERG
  /// </summary>
  public class ErgProtectiveZone : INotifyPropertyChanged, ICloneable
  {
    #region Public Members
    /// <summary>
    /// This property causes recalculations of distances to be supressed until it is set to False again.  The
    /// Inital value is False.  Supressing recaclulations may be useful when several parameters must be changed
    /// before the distances should be recalculated (ie.  Material, Wind Direction, UnitSystem)
    /// </summary>
    public bool SuppressChanges;

    /// <summary>
    /// Event that is broadcast when the result of a distance calculation changes.  This only happens when
    /// one of several configuration parameters are changed (WindSpeed, TimeOfDay, UnitSystems, SpillSize,
    /// WhereSpilled, FireIsInvolved)
    /// </summary>
    public event ProtectiveZoneChangedEventHandler ProtectiveZoneChanged;
    public event PropertyChangedEventHandler PropertyChanged;

    private static readonly ILog logger = ErgLogManager.GetLogger(typeof(ErgProtectiveZone));
    #endregion
    // For user-specified wind direction...
    private const int INIT_WIND_DIRECTION = 315;
    /// <summary>
    /// Shared by all instances, so a new zone starts from the direction last chosen anywhere.
    /// </summary>
    private static int mLastWindDirection = INIT_WIND_DIRECTION;

    private const WhereSpilled WHERE_SPILLED_DEFAULT = WhereSpilled.land;
    private Mappable mMappable;
    private Boolean mHaveDistances;

    // This is the unified list of possible materials that could exist on the map.
    // This includes 'All Materials' even on maps when they only have 1 material.
    private List<ProtectiveDistanceMaterial> mProtectiveDistanceMaterials;
    private ProtectiveDistance _mCurDistance;

    private SpillSize mSpillSize;
    private WhereSpilled mWhereSpilled;
    private bool mFireIsInvolved;       // whether fire is involved
    private TimeOfDay mTimeOfDay;
    private bool mHideLabels;
    private int mWindDirection;
    private FireDistanceDisplayOptions mFireDistanceDisplayOption;

    private UnitSystem mUnitSystem = UnitSystem.Metric;
    private WindSpeed mWindSpeed = WindSpeed.low;
    private ProtectiveDistanceMaterial mSelectedMaterial;
    private ErgContainerType mSelectedContainerType;
    private GeoLocation mLocation;

    private static GeoLocation mLastLocation;

    private Locale locale = UFLocale.preferred;

    /// <summary>
    /// Default Constructor.  Initializes this ERGProtectiveZone with default settings.
    /// </summary>
    /// <param name="suppressChanges">Suppresses distance changes until told otherwise</param>
    public ErgProtectiveZone(bool suppressChanges = false)
    {
      this.SuppressChanges = suppressChanges;

      Init(this.locale);
    }

    /// <summary>
    /// Constructor. Uses request to initialize this ERGProtectiveZone with extra options
    /// </summary>
    /// <param name="request">MaterialProtectiveDistanceRequest with parameters</param>
    public ErgProtectiveZone(MaterialProtectiveDistanceRequest request)
    {
      // Suppression keeps each property assignment below from recalculating. One explicit
      // calculation follows once all settings, including the container type, are in place.
      this.SuppressChanges = true; // want to supress recalculation of distances every property setting
      Init(request.Locale);

      this.Mappable = request.Material;
      populateProperties(request.TimeOfDay, request.SpillSize, request.UnitSystem, request.WhereSpilled,
                          request.T3Options != null ? request.T3Options.WindSpeed : this.mWindSpeed,
                          request.T3Options != null ? request.T3Options.ErgContainerName : null,
                          (int)request.WindDirection, request.FireDistanceDisplayOption, request.Locale);
      this.SuppressChanges = false;

      // This runs after populateProperties because the container type chosen there feeds
      // CurrentTable3Options.
      this.CalculateDistances(request.Locale); // call explicit distance calculations...
    }

    /// <summary>
    /// Forces a recalculation of the distances and sends out the ProtectiveZoneChanged event.
    /// </summary>
    /// <param name="locationChanged">Set to true if the location moved.</param>
    public void Refresh(bool locationChanged = true)
    {
      // Refresh ends any suppression for good before forcing the update.
      SuppressChanges = false;
      OnProtectiveZoneChanged(true, locationChanged);
    }

    /// <summary>
    /// Sets the gps point for the distance calculations.  Just a setter for the Location property.
    /// </summary>
    /// <param name="request">New gps location</param>
    public void setLocation(ProtectiveDistanceDisplayRequest request)
    {
      this.Location = new GeoLocation
      {
        ParsedLatitude = request.Latitude,
        ParsedLongitude = request.Longitude
      };
    }

    /// <summary>
    /// Sets the indicated parameters
    /// </summary>
    public void populateProperties(TimeOfDay timeOfDay, SpillSize spillSize, UnitSystem unitSystem,
      WhereSpilled whereSpilled, WindSpeed windSpeed, string ergContainerName, int windDirection,
      FireDistanceDisplayOptions fireDistanceDisplayOption, Locale locale)
    {
      // While SuppressChanges is false, each setter below recalculates and notifies on its own.
      this.UnitSystem = unitSystem;
      this.TimeOfDay = timeOfDay;
      this.SpillSize = spillSize;
      this.WhereSpilled = whereSpilled;
      this.WindSpeed = windSpeed;
      this.WindDirection = windDirection;
      this.FireDistanceDisplayOption = fireDistanceDisplayOption;

      // Distances are calculated here even under suppression so that ContainerTypes reflects the
      // new settings before the container name is matched. The previous suppression state is
      // restored afterwards.
      bool oldSupression = this.SuppressChanges;
      this.SuppressChanges = false;
      this.CalculateDistances(locale);
      this.SuppressChanges = oldSupression;

      // A null or unmatched container name yields null, which validation replaces with the first
      // container type when any exist.
      this.SelectedContainerType = this.ContainerTypes == null ? null :
        this.ContainerTypes.FirstOrDefault(c => c.ContainerTypeName == ergContainerName);
    }

    /// <summary>
    /// Calculates the distances using the current settings
    /// </summary>
    public void CalculateDistances()
    {
      CalculateDistances(UFLocale.preferred);
    }

    /// <summary>
    /// Forces a recalculation of the distances with explicit settings.
    /// </summary>
    /// <param name="locale">explicitly specified locale for worst case distance text labels.</param>
    public void CalculateDistances(Locale locale)
    {
      if (!SuppressChanges)
      {
        // Nothing is recalculated while changes are suppressed or when there is no material list;
        // mCurDistance then keeps its previous value.
        ErgMaterial selectedMaterial = null;
        if (this.mProtectiveDistanceMaterials != null && this.mProtectiveDistanceMaterials.Count > 0)
        {
          if (SelectedMaterial != null)
          {
            selectedMaterial = SelectedMaterial.Material;
          }
          else if (this.mProtectiveDistanceMaterials.Count == 1)
          {
            selectedMaterial = this.mProtectiveDistanceMaterials[0].Material;
          }
          // An overridden distance from the mappable takes precedence over both the selected
          // material and the worst case.
          this.mCurDistance = this.mMappable.GetOverriddenDistance(UnitSystem, locale,
                    CurrentTiipadOptions, CurrentTable3Options);
          if (this.mCurDistance == null)
          {
            // The worst case is used whenever no material is resolved. That happens with several
            // materials and no selection, or when the selected entry carries no material.
            if (selectedMaterial != null)
            {
              this.mCurDistance = selectedMaterial.getDistance(UnitSystem, CurrentTiipadOptions, CurrentTable3Options, locale);
            }
            else
            {
              // Calculate 'worst case' based on the list contained in this mappable.
              this.mCurDistance = CalculateWorstCase(locale);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns a copy of this Protective Zone.
    /// </summary>
    /// <returns>A copy of this ErgProtectiveZone</returns>
    public object Clone()
    {
      // Construction through the default constructor runs Init, so fields not copied below (fire
      // display option, locale, suppression, event subscribers) take their defaults. The container
      // selection is re-derived from the copied distance and lands on its first container type.
      // The material list is a new list holding the same entries, and the mappable reference is
      // shared.
      return new ErgProtectiveZone(false)
      {
        // really clone this one...
        mCurDistance = this.mCurDistance == null ? null : (ProtectiveDistance)this.mCurDistance.Clone(),
        mUnitSystem = this.mUnitSystem,
        mHideLabels = this.mHideLabels,
        mTimeOfDay = this.mTimeOfDay,
        mSpillSize = this.mSpillSize,
        mWhereSpilled = this.mWhereSpilled,
        mFireIsInvolved = this.mFireIsInvolved,
        mWindDirection = this.mWindDirection,
        mProtectiveDistanceMaterials = this.mProtectiveDistanceMaterials == null ? null :
          new List<ProtectiveDistanceMaterial>(this.mProtectiveDistanceMaterials),
        mSelectedMaterial = this.SelectedMaterial == null ? null : new ProtectiveDistanceMaterial(this.SelectedMaterial.Material),
        mLocation = this.mLocation == null ? null : (GeoLocation)this.mLocation.Clone(),
        mMappable = this.mMappable,
        mHaveDistances = this.mHaveDistances,
        mWindSpeed = this.mWindSpeed
      };
    }

    /// <summary>
    /// Checks to see whether distances are able to be generated by the current Mappable/Material
    /// </summary>
    /// <returns>True if distances are able to be generated, false otherwise.</returns>
    public Boolean HaveDistances()
    {
      return mHaveDistances;
    }

    /// <summary>
    /// Clears the last location remembered for new protective zones.
    /// </summary>
    public static void clearLastLocation()
    {
      // Only zones that have not yet read their Location are affected.
      mLastLocation = null;
    }

    /// <summary>
    /// Gets the full ProtectiveDistance that represents either the selected specific material, the continuously
    /// calculated worst case material or the user-selected worst case material.
    /// </summary>
    public ProtectiveDistance FullProtectiveDistance
    {
      get { return mCurDistance; }
    }

    /// <summary>
    /// Returns a Boolean indicating whether or not the currently chosen material is Water-Reactive.
    /// </summary>
    public bool IsWaterReactive
    {
      // Requires a calculated distance; before one exists this throws.
      get { return this.mCurDistance.IsWaterReactive; }
    }

    /// <summary>
    /// Returns the list of possible protective distance materials.  If there are less than 2 materials listed,
    /// the updated Table 1 ERG guideline does not require UI display of this.
    /// </summary>
    public List<ProtectiveDistanceMaterial> ProtectiveDistanceMaterials
    {
      get { return this.mProtectiveDistanceMaterials; }
    }

    /// <summary>
    /// Returns list of material containment container types as described in the Table 3 ERG guideline for this material.
    /// If this table is empty, the UI should not display the AdvancedTable3Settings UI.
    /// </summary>
    public List<ErgContainerType> ContainerTypes
    {
      // Never null while a distance exists; an empty list stands in when no distance has been
      // calculated.
      get { return this.mCurDistance != null ? this.mCurDistance.Table3ContainerTypeList : new List<ErgContainerType>(); }
    }

    /// <summary>
    /// Indicates whether current distance has Table3 options to select
    /// </summary>
    public Boolean IsTable3InfoAvailable
    {
      get { return this.mCurDistance.IsTable3DataAvailable; }
    }

    /// <summary>
    /// Returns a Distance object, that represents what is available when querying for the Initial Isolation Zone distance.
    /// Querying this property when HaveDistances() has returned false will cause an Exception
    /// </summary>
    public Distance IsolationZoneRadius
    {
      get
      {
        if (!this.mHaveDistances)
        {
          throw new Exception("Improper use of Logic.ErgProtectiveZone; " + this.mMappable.GetMappableName() + " does not have distance data.");
        }

        // The isolation zone is never directional; only the protective action distance carries the
        // downwind flag.
        return new Distance(this.mCurDistance.IsolationZoneRadius, this.mCurDistance.IsolationZoneRadiusLabel, false);
      }
    }

    /// <summary>
    /// Returns a Distance object, that represents what is available when querying for the Protective Action Distance.
    /// Querying this property when HaveDistances() has returned false will cause an Exception
    /// </summary>
    public Distance ProtectiveActionDistance
    {
      get
      {
        if (!this.mHaveDistances)
        {
          throw new Exception("Improper use of Logic.ErgProtectiveZone; " + this.mMappable.GetMappableName() + " does not have distance data.");
        }

        return new Distance(this.mCurDistance.ProtectiveActionDistance, this.mCurDistance.ProtectiveActionDistanceLabel, this.mCurDistance.IsDownwindEvac);
      }
    }

    public string DistanceSentence
    {
      get
      {
        return this.mCurDistance.Label ?? string.Empty;
      }
    }

    public string FireDistanceSentence
    {
      get
      {
        return this.mCurDistance.FireDistanceSentence;
      }
    }
    /// <summary>
    /// Gets or sets the Mappable represented by this ERGProtectiveZone.  Typically setting this property
    /// will cause a recalculation of Distances.
    /// </summary>
    public Mappable Mappable
    {
      get
      {
        return this.mMappable;
      }

      set
      {
        this.mMappable = value;
        this.RefreshMappable();
      }
    }
    /// <summary>
    /// Gets or sets the UnitSystem used to calculate distances.  Changing this value will cause a recalculation
    /// of Distances when distance data is available.
    /// </summary>
    public UnitSystem UnitSystem
    {
      get { return this.mUnitSystem; }
      set
      {
        if (this.mUnitSystem != value)
        {
          this.mUnitSystem = value;
          if (this.mHaveDistances)
          {
            this.OnProtectiveZoneChanged(true, false);
          }
        }

        // UnitSystem is announced on every set, even when the value is unchanged.
        this.OnPropertyChanged(new PropertyChangedEventArgs("UnitSystem"));
      }
    }
    /// <summary>
    /// Gets or sets a flag that if true will cause the current distances to not display their respective labels.
    /// Changing this value will notify listeners without recalculating Distances.
    /// </summary>
    public bool HideLabels
    {
      get { return this.mHideLabels; }
      set
      {
        if (this.mHideLabels != value)
        {
          this.mHideLabels = value;
          this.OnProtectiveZoneChanged(false, false);

          this.OnPropertyChanged(new PropertyChangedEventArgs("HideLabels"));
        }
      }
    }

    /// <summary>
    /// Gets or sets the time of day.  Changing this value will cause a recalculation of Distances.
    /// </summary>
    public TimeOfDay TimeOfDay
    {
      get { return mTimeOfDay; }
      set
      {
        if (this.mTimeOfDay != value)
        {
          mTimeOfDay = value;
          this.OnProtectiveZoneChanged(true, false);

          this.OnPropertyChanged(new PropertyChangedEventArgs("TimeOfDay"));
        }
      }
    }

    /// <summary>
    /// Gets or sets the spill size.  Changing this value will cause a recalculation of Distances.
    /// </summary>
    public SpillSize SpillSize
    {
      get { return mSpillSize; }
      set
      {
        if (this.mSpillSize != value)
        {
          this.mSpillSize = value;
          this.OnProtectiveZoneChanged(true, false);

          this.OnPropertyChanged(new PropertyChangedEventArgs("SpillSize"));
          this.OnPropertyChanged(new PropertyChangedEventArgs("IsTable3InfoAvailable"));
          this.OnPropertyChanged(new PropertyChangedEventArgs("ErgMaterialContainerType"));
        }
      }
    }
    /// <summary>
    /// Gets or sets the wind speed.  Changing this value will cause a recalculation of Distances.
    /// </summary>
    public WindSpeed WindSpeed
    {
      get { return mWindSpeed; }
      set
      {
        if (this.mWindSpeed != value)
        {
          this.mWindSpeed = value;
          this.RaisePropertyChanged("LowSpeedValue");
          this.RaisePropertyChanged("ModSpeedValue");
          this.RaisePropertyChanged("HighSpeedValue");
          this.OnProtectiveZoneChanged(true, false);

          this.OnPropertyChanged(new PropertyChangedEventArgs("WindSpeed"));
        }
      }
    }
    /// <summary>
    /// Gets or sets the WhereSpilled.  Changing this value rebuilds the material list and
    /// will cause a recalculation of Distances.
    /// </summary>
    public WhereSpilled WhereSpilled
    {
      get { return mWhereSpilled; }
      set
      {
        if (this.mWhereSpilled != value)
        {
          this.mWhereSpilled = value;
          // A zone without materials has no list to rebuild.
          if (this.mHaveDistances)
          {
            this.BuildProtectiveDistanceMaterialsList();
          }
          this.OnProtectiveZoneChanged(true, false);

          this.OnPropertyChanged(new PropertyChangedEventArgs("ProtectiveDistanceMaterials"));
          this.OnPropertyChanged(new PropertyChangedEventArgs("WhereSpilled"));
        }
      }
    }
    /// <summary>
    /// Gets or sets the Fire is Involved flag.  Changing this value will cause a recalculation of 
    /// Distances.
    /// </summary>
    public bool FireIsInvolved
    {
      get { return this.mFireIsInvolved; }
      set
      {
        if (this.mFireIsInvolved != value)
        {
          this.mFireIsInvolved = value;
          this.OnProtectiveZoneChanged(true, false);

          this.OnPropertyChanged(new PropertyChangedEventArgs("FireIsInvolved"));
        }
      }
    }

    public int WindDirection
    {
      get
      {
        // 315 doubles as the "not yet chosen" value. A stored 315 is therefore replaced by the
        // last direction set on any instance.
        if (this.mWindDirection == INIT_WIND_DIRECTION)
        {
          this.mWindDirection = mLastWindDirection;   // Use last selected if not set yet...
        }
        return this.mWindDirection;
      }
      set
      {
        if (this.mWindDirection != value)
        {
          this.mWindDirection = value;
          mLastWindDirection = value;  //Save as last-selected, for future use...
          // Direction takes no part in the distance calculation here, so listeners are notified
          // without recalculating.
          this.OnProtectiveZoneChanged(false, false);
        }
      }
    }

    public GeoLocation Location
    {
      get
      {
        if (this.mLocation == null)
        {
          // A zone without its own location adopts the last location set on any instance and keeps
          // it. A later clearLastLocation does not affect it.
          this.mLocation = mLastLocation;
        }
        return this.mLocation;
      }
      set
      {
        this.mLocation = value;
        // Setting null here also clears the remembered location for new zones.
        mLastLocation = value;
        this.OnProtectiveZoneChanged(false, true);
      }
    }

    public FireDistanceDisplayOptions FireDistanceDisplayOption
    {
      get { return this.mFireDistanceDisplayOption; }
      set
      {
        // The value is stored even when unchanged. Only a change notifies, and it never
        // recalculates.
        var notify = this.mFireDistanceDisplayOption != value;
        this.mFireDistanceDisplayOption = value;
        if (notify)
        {
          this.OnProtectiveZoneChanged(false, false);
          this.OnPropertyChanged(new PropertyChangedEventArgs("FireDistanceDisplayOption"));
        }
      }
    }

    public bool HasFireDistances
    {
      // This is null-safe, unlike most other distance readers, which need a calculated distance.
      get { return this.mCurDistance != null && this.mCurDistance.FireDistance != ProtectiveDistance.NO_DISTANCE; }
    }

    public String IsolationZoneRadiusLabel
    {
      get
      {
        return this.mCurDistance.IsolationZoneRadiusLabel;
      }
    }

    public String ProtectiveDistanceActionLabel
    {
      get
      {
        return this.mCurDistance.ProtectiveActionDistanceLabel;
      }
    }

    public ProtectiveDistanceMaterial SelectedMaterial
    {
      get { return this.mSelectedMaterial; }
      set { this.ValidateSelectedMaterial(value); }
    }

    /// <summary>
    /// Gets or sets the selected container type.  Invalid values will be defaulted to a first in the list.
    /// </summary>
    public ErgContainerType SelectedContainerType
    {
      get
      {
        return this.mSelectedContainerType;
      }
      set
      {
        this.ValidateSelectedContainerType(value);
      }
    }
    // Convenience property for returning distances...
    private ProtectiveDistance mCurDistance
    {
      get { return this._mCurDistance; }
      set
      {
        // Every new distance revalidates the container selection against that distance's container
        // list. The current selection is passed in, so the requested and old values are the same
        // reference. Any fallback to the first container type, or to null, is therefore stored
        // without a change event.
        this._mCurDistance = value;
        if (this._mCurDistance != null)
        {
          this.ValidateSelectedContainerType(this.SelectedContainerType);
        }
      }
    }

    #region Public Helper Classes
    /// <summary>
    /// A value holder filled on each property read; changing it does not change the zone.
    /// </summary>
    public class Distance
    {
      public Distance(double numericValue, String label, bool isDownwind)
      {
        this.mNumericVal = numericValue;
        this.mLabel = label;
        this.mIsDownwind = isDownwind;
      }

      /// <summary>
      /// Gets or sets the current numerical distance, in the given UnitSystem
      /// </summary>
      public double Value
      {
        get { return this.mNumericVal; }
        set { this.mNumericVal = value; }
      }

      /// <summary>
      /// Gets or sets the localized label of the current distance.
      /// </summary>
      public String Label
      {
        get { return this.mLabel; }
        set { this.mLabel = value; }
      }

      /// <summary>
      /// Gets or sets a flag indicating if the distance sets is downwind or directional.
      /// </summary>
      public bool IsDownwind
      {
        get { return this.mIsDownwind; }
        set { this.mIsDownwind = value; }
      }
      /// <summary>
      /// Numerical representation of the distance
      /// </summary>
      private double mNumericVal;

      /// <summary>
      /// label representing the distance.
      /// </summary>
      private String mLabel;

      /// <summary>
      /// boolean referring to either downwind or directional
      /// </summary>
      private bool mIsDownwind;
    }
    #endregion
    #region Private Helper Methods

    /// <summary>
    /// Resets spill size, time of day, wind direction, spill location and fire display directly on
    /// the fields, so no change events are raised. Unit system, wind speed, FireIsInvolved and
    /// location are kept.
    /// </summary>
    private void Init(Locale locale)
    {
      this.mSpillSize = SpillSize.large;

      // Uses local clock time. Day runs from 07:00 to 18:00 inclusive, so 18:00:00 is day and
      // 18:00:01 is night.
      TimeSpan currentTimeOfDay = DateTime.Now.TimeOfDay;
      TimeSpan startOfDay = TimeSpan.FromHours(7);
      TimeSpan endOfDay = TimeSpan.FromHours(18);
      bool isDay = TimeSpan.Compare(currentTimeOfDay, startOfDay) >= 0 &&
                   TimeSpan.Compare(currentTimeOfDay, endOfDay) <= 0;
      this.mTimeOfDay = isDay ? TimeOfDay.day : TimeOfDay.night;

      this.mWindDirection = INIT_WIND_DIRECTION;

      this.mWhereSpilled = WHERE_SPILLED_DEFAULT;

      // HasFireDistances reads the current distance. In a new zone that distance is null, giving
      // hide. During RefreshMappable it is still the distance from
      // before the new mappable.
      this.mFireDistanceDisplayOption = this.HasFireDistances ? FireDistanceDisplayOptions.show
        : FireDistanceDisplayOptions.hide;

      this.mHideLabels = false;
      this.locale = locale;
    }

    private void RefreshMappable()
    {
      // First reset the overridden material...
      this.SelectedMaterial = null;
      this.mProtectiveDistanceMaterials = null;

      Init(this.locale);

      // Determine if we have distance Data or not...
      mHaveDistances = mMappable.ErgMaterialList().Count > 0;
      // Without materials the method returns before any change event. The list stays null, so
      // CalculateDistances leaves the previous distance in place.
      if (!mHaveDistances)
      {
        return;
      }
      this.BuildProtectiveDistanceMaterialsList();
      // An earlier selection that is not in the new list falls back to the worst-case entry, or to
      // null when there is a single material.
      this.ValidateSelectedMaterial(this.SelectedMaterial);
      this.OnPropertyChanged(new PropertyChangedEventArgs("ProtectiveDistanceMaterials"));
      this.OnProtectiveZoneChanged(true, true);
    }

    /// <summary>
    /// (Re)builds the ProtectiveDistanceMaterials list; a worst case entry is added if more than 1 material exists on the Mappable
    /// </summary>
    private void BuildProtectiveDistanceMaterialsList()
    {
      // With more than one material, the worst-case entry comes first, followed by one entry per
      // material; 3 materials give 4 entries. A single material gives one entry and no worst-case
      // entry. At least one material is required, because an empty list makes materials[0] throw.
      this.mProtectiveDistanceMaterials = new List<ProtectiveDistanceMaterial>();
      var materials = this.mMappable.ErgMaterialList();
      if (materials.Count > 1)
      {
        ProtectiveDistanceMaterial worstCase = new ProtectiveDistanceMaterial();
        worstCase.IsWorstCase = true;

        this.mProtectiveDistanceMaterials.Add(worstCase);
        foreach (ErgMaterial material in materials)
        {
          this.mProtectiveDistanceMaterials.Add(new ProtectiveDistanceMaterial(material));
        }
      }
      else
      {
        this.mProtectiveDistanceMaterials.Add(new ProtectiveDistanceMaterial(materials[0]));
      }
    }

    /// <summary>
    /// Helper method to inform listeners that the ProtectiveZone has completed arecalculation
    /// </summary>
    /// <param name="recalcDistances">recalculate distances flag</param>
    /// <param name="locationChanged">whether or not the location changed and whether some map artifacts need to change</param>
    private void OnProtectiveZoneChanged(bool recalcDistances, bool locationChanged)
    {
      if (!SuppressChanges)
      {
        // Distances are recalculated before the event is raised so that handlers read the new
        // values. While suppressed, nothing is raised or queued; Refresh forces the update later.
        if (recalcDistances)
        {
          CalculateDistances();
        }
        if (ProtectiveZoneChanged != null)
        {
          ProtectiveZoneChangedEventArgs eventArgs = new ProtectiveZoneChangedEventArgs(locationChanged, recalcDistances);
          this.ProtectiveZoneChanged(this, eventArgs);
        }

        this.OnPropertyChanged(new PropertyChangedEventArgs("FireDistanceSentence"));
      }
    }

    /// <summary>
    /// When the system cannot determine the actual material (ie. > 1 material declared on the map),
    /// this method is used to determine the 'worst case' distances.
    /// Warning! This can be used to 'fail-safe' but contains a lot of business rule logic that
    /// must be updated periodically.
    /// </summary>
    /// <returns>the worst case ProtectiveDistance</returns>
    private ProtectiveDistance CalculateWorstCase(Locale locale)
    {
      TiipadOptions tiipadOptions = this.CurrentTiipadOptions;
      Table3Options t3Options = this.CurrentTable3Options;
      ProtectiveDistance worstCase = new ProtectiveDistance();
      ProtectiveDistance curDistance;
      // The three distances are maximised independently, so they may come from different
      // materials. For example, material A with isolation 100 and protective action 500, and
      // material B with 300 and 200, give a worst case of 300 and 500. The strict comparisons keep
      // the earlier material's values on ties.
      foreach (ErgMaterial curMaterial in this.mMappable.ErgMaterialList())
      {
        curDistance = curMaterial.getDistance(this.UnitSystem, tiipadOptions, t3Options, locale);

        // 1. Find worst case isolation distance...
        if (worstCase.IsolationZoneRadius < curDistance.IsolationZoneRadius)
        {
          worstCase.setIsolationDistance(curDistance.IsolationZoneRadius);
          worstCase.IsolationZoneRadiusLabel = curDistance.IsolationZoneRadiusLabel;
        }

        // 2. Find worst case protective action distance
        if (worstCase.ProtectiveActionDistance < curDistance.ProtectiveActionDistance)
        {
          worstCase.setProtectionDistance(curDistance.ProtectiveActionDistance);
          worstCase.ProtectiveActionDistanceLabel = curDistance.ProtectiveActionDistanceLabel;
          // The downwind flag travels with the largest protective action distance, so the label
          // and the flag always describe the same material.
          worstCase.IsDownwindEvac = curDistance.IsDownwindEvac;
        }

        // 2a. Find Fire Distance
        if (worstCase.FireDistance < curDistance.FireDistance)
        {
          worstCase.setFireDistance(curDistance.FireDistance);
          worstCase.FireDistanceLabel = curDistance.FireDistanceLabel;
          ErgGuideDistance guideDistance = curMaterial.GuidePage.Distance(this.mUnitSystem);
          if (guideDistance != null && guideDistance.FireDistanceSentence != null && guideDistance.FireDistanceSentence.Text != null)
          {
            // The fire sentence comes from the guide page of the material with the largest fire
            // distance. It is formatted for the current unit system and locale.
            worstCase.FireDistanceSentence = new LocalizedNumberExtractionFormatter(mUnitSystem, locale).Format(guideDistance.FireDistanceSentence.Text);
          }
        }

        // 3. Handle Table 3 container info...
        if (curDistance.IsTable3DataAvailable)
        {
          // Each material with Table 3 data overwrites the container list and selection, so the
          // last such material in the list wins. A null or unknown container name falls back to
          // the first container.
          worstCase.IsTable3DataAvailable = true;
          worstCase.SelectedContainerType = curDistance.Table3ContainerTypeList.FirstOrDefault(container => container.ContainerTypeName.Equals(t3Options.ErgContainerName));

          if (worstCase.SelectedContainerType == null)
          {
            worstCase.SelectedContainerType = curDistance.Table3ContainerTypeList.First();
          }

          worstCase.Table3ContainerTypeList = curDistance.Table3ContainerTypeList;
        }

        // 4. Water reactive?
        if (curDistance.IsWaterReactive)
        {
          // A single water-reactive material is enough to mark the worst case water-reactive.
          worstCase.IsWaterReactive = true;
        }
      }

      // The combined label is built only after the loop, from whichever labels won each
      // comparison.
      worstCase.Label = GuidePageDataFormatter.FormatGuideDistanceLabel(worstCase.IsolationZoneRadiusLabel,
        worstCase.ProtectiveActionDistanceLabel, worstCase.IsDownwindEvac);
      return worstCase;
    }

    /// <summary>
    /// Helper accessor property to get a TiipadOptions instantiated with the current settings
    /// </summary>
    private TiipadOptions CurrentTiipadOptions
    {
      // Built fresh on each read so that every calculation sees the current settings.
      get { return new TiipadOptions(this.TimeOfDay, this.SpillSize, this.WhereSpilled); }
    }

    /// <summary>
    /// Helper accessor property to get a Table3Options instantiated with the current settings
    /// </summary>
    private Table3Options CurrentTable3Options
    {
      // The container name is null when no container type is selected.
      get { return new Table3Options(this.SelectedContainerType == null ? null : this.SelectedContainerType.ContainerTypeName, this.WindSpeed); }
    }
    #endregion

    protected void RaisePropertyChanged(string prop)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
      }
    }

    /// <summary>
    /// Helper method to fire a OnPropertyChanged event.
    /// </summary>
    private void OnPropertyChanged(PropertyChangedEventArgs e)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, e);
      }
    }

    /// <summary>
    /// Validate the selected distance material... values that must pass are:
    ///  1. the current distance material must not be null
    ///  2. the worst case material must exist in the ProtectiveDistanceCollection.
    /// </summary>
    /// <param name="value">previously selected value</param>
    private void ValidateSelectedMaterial(ProtectiveDistanceMaterial value)
    {
      if (this.mProtectiveDistanceMaterials != null && this.mProtectiveDistanceMaterials.Count > 0)
      {
        ProtectiveDistanceMaterial oldValue = this.mSelectedMaterial;
        if (this.mProtectiveDistanceMaterials.Contains(value))
        {
          this.mSelectedMaterial = value;
        }
        else
        {
          this.mSelectedMaterial = this.ProtectiveDistanceMaterials.FirstOrDefault(m => m.IsWorstCase);
        }

        // As with container types, notification depends on whether the requested value differs by
        // reference from the previous selection, not on the value finally stored.
        if (!object.ReferenceEquals(value, oldValue))
        {
          this.OnProtectiveZoneChanged(true, false);
          this.OnPropertyChanged(new PropertyChangedEventArgs("IsTable3InfoAvailable"));
          this.OnPropertyChanged(new PropertyChangedEventArgs("IsWaterReactive"));
        }
      }
    }

    /// <summary>
    /// Validate the selected container type from Table 3...  takes into consideration the currently
    /// selected protective distance material...  this material contains a specific list of possible
    /// values
    /// </summary>
    /// <param name="value">previously selected value</param>
    private void ValidateSelectedContainerType(ErgContainerType value)
    {
      ErgContainerType oldValue = this.mSelectedContainerType;

      if (this.ContainerTypes != null && this.ContainerTypes.Count > 0)
      {
        if (this.ContainerTypes.Contains(value))
        {
          this.mSelectedContainerType = value;
        }
        else
        {
          this.mSelectedContainerType = this.ContainerTypes[0];
        }
      } else
      {
        this.mSelectedContainerType = null;
      }

      // Notification compares the requested value with the previous selection by reference, not
      // with what ends up stored. A request that differs but falls back to the same entry still
      // triggers a recalculation.
      if (!object.ReferenceEquals(value, oldValue))
      {
        this.OnProtectiveZoneChanged(true, false);
        this.OnPropertyChanged(new PropertyChangedEventArgs("ContainerTypeID"));
      }
    }
  }
}
