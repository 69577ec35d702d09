/*
 * Backs a WPF filter panel for an offline article search. It turns the option lists and value
 * bounds computed from the loaded articles into bindable lists, slider ranges, expander headers
 * and visibilities, and it turns the user's choices back into a SearchCriteria. The constructor
 * reads the articles from DatabaseAccess and builds a SearchPossibilities summary through
 * StandardProductInformationProvider. It then fills the region list, restores the last saved
 * region and loads every filter group from that summary. Each filter command stores its choice in
 * a private field, recounts that group's header and calls Search, which filters the full article
 * list and hands the result out through ShowResult. The _initializing flag must be raised around
 * any bulk reload, so that Search returns without filtering while values are being reassigned.
 */
using Dial.PlugInComponents.Model;
using Dial.PlugInComponents.Translations;
using Dial.PlugIns.Backend.ArticleSearch.Filter;
using Dial.PlugIns.Backend.ArticleSearch.Queries;
using Dial.PlugIns.Models;
using Dial.PlugIns.Models.Enums;
using Dial.PlugIns.Models.Filter;
using Dial.PlugIns.Models.Queries;
using Dial.PlugIns.Standard.Offline.Abstractions;
using Dial.PlugIns.Standard.Offline.DataAccess;
using Dial.PlugIns.Standard.Offline.Services;
using Dial.PlugIns.Standard.Offline.Properties;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Data;
using Range = Dial.PlugIns.Models.Filter.Range;

namespace Dial.PlugIns.Standard.Offline.ViewModel
{
    /// <summary>
    /// Every notifying setter here calls RaisePropertyChanged from ViewModelBase. The
    /// auto-properties that raise nothing on their own, the visibilities and the slider limits, are
    /// announced by explicit RaisePropertyChanged calls in HideEmptyFilters and the Load*Filter
    /// methods.
    /// </summary>
    internal class FilterViewModel : ViewModelBase
    {
        // Private members
        private readonly DatabaseAccess _databaseAccess;
        /// <summary>
        /// Supplies the two group display names and the ComprehensiveSearch switch. A blank display
        /// name both hides its group expander and makes the header fall back to a literal name.
        /// ComprehensiveSearch turns off the database choice.
        /// </summary>
        private readonly LocalizedConfiguration _config;
        /// <summary>
        /// Summary of the option lists and numeric bounds for the articles in scope: all articles,
        /// or only those of the selected region. It is replaced on every region change and read by
        /// the Load*Filter methods, HideEmptyFilters and EmergencyLightingSelectionChanged, so it
        /// must be current before any of them runs.
        /// </summary>
        private SearchPossibilities _searchPossibilities;
        /// <summary>
        /// Builds a SearchPossibilities from any article sequence. It is used both for the full
        /// article list and for one region's UsedInArticles.
        /// </summary>
        private readonly StandardProductInformationProvider _pip;

        // Region properties
        public ICommand RegionSelectionChangedCommand { get; set; }
        /// <summary>
        /// Assigned only in LoadDatabaseSelection, when a database choice is offered.
        /// InitializeCommands does not set it, so in every other case it stays null.
        /// </summary>
        public ICommand DatabaseSelectionChangedCommand { get; set; }
        public ICommand Group1SelectionChangedCommand { get; set; }
        public ICommand Group2SelectionChangedCommand { get; set; }
        public ICommand ProductTypeSelectionChangedCommand { get; set; }
        public ICommand ApplicationSelectionChangedCommand { get; set; }
        public ICommand MountingTypeSelectionChangedCommand { get; set; }
        public ICommand LampTypeSelectionChangedCommand { get; set; }
        public ICommand SocketSelectionChangedCommand { get; set; }
        public ICommand LightColourSelectionChangedCommand { get; set; }
        public ICommand LightDistributionSelectionChangedCommand { get; set; }
        public ICommand LightDistributionTypeSelectionChangedCommand { get; set; }
        public ICommand ShapeSelectionChangedCommand { get; set; }
        public ICommand IkSelectionChangedCommand { get; set; }
        public ICommand IpSelectionChangedCommand { get; set; }
        public ICommand LabelSelectionChangedCommand { get; set; }
        public ICommand EmergencyLightingSelectionChangedCommand { get; set; }
        public ICommand EmergencyPowerSupplySelectionChangedCommand { get; set; }
        /// <summary>
        /// The slider commands ignore their parameter. The bounds arrive through the LowerValue and
        /// UpperValue setters, and the command only recounts the header and runs Search with the
        /// stored fields.
        /// </summary>
        public ICommand TotalPowerSelectionChangedCommand { get; set; }
        public ICommand LampPowerSelectionChangedCommand { get; set; }
        public ICommand EfficacySelectionChangedCommand { get; set; }
        public ICommand TotalFluxSelectionChangedCommand { get; set; }
        public ICommand LampFluxSelectionChangedCommand { get; set; }
        public ICommand ColourTemperatureSelectionChangedCommand { get; set; }
        public ICommand CriSelectionChangedCommand { get; set; }
        /// <summary>
        /// Runs ResetSearch. This clears every filter but keeps the selected region, then shows
        /// that region's unfiltered articles.
        /// </summary>
        public ICommand ResetCommand { get; set; }
        /// <summary>
        /// These visibilities raise no change when assigned. HideEmptyFilters sets them and then
        /// announces all properties in one call. An assignment made anywhere else reaches bindings
        /// only with a later notification.
        /// </summary>
        public Visibility RegionVisibility { get; set; }
        public Visibility DatabaseVisibility { get; set; }
        public Visibility Group1ExpanderVisibility { get; set; }
        public Visibility Group2ExpanderVisibility { get; set; }
        public Visibility ApplicationAreaExpanderVisibility { get; set; }
        public Visibility ProductTypesVisibility { get; set; }
        public Visibility ApplicationsVisibility { get; set; }
        public Visibility MountingExpanderVisibility { get; set; }
        public Visibility MountingTypesVisibility { get; set; }
        public Visibility InstallationDimensionsVisibility { get; set; }
        public Visibility LampTypeExpanderVisibility { get; set; }
        public Visibility SocketExpanderVisibility { get; set; }
        public Visibility LightColourVisibility { get; set; }
        public Visibility LightDistributionExpanderVisibility { get; set; }
        public Visibility LightDistributionsVisibility { get; set; }
        public Visibility LightDistributionTypesVisibility { get; set; }
        public Visibility ShapeAndDimensionsExpanderVisibility { get; set; }
        public Visibility ShapesVisibility { get; set; }
        public Visibility DimensionsVisibility { get; set; }
        public Visibility SafetyExpanderVisibility { get; set; }
        public Visibility IpVisibility { get; set; }
        public Visibility IkVisibility { get; set; }
        public Visibility LabelsVisibility { get; set; }
        public Visibility EmergencyExpanderVisibility { get; set; }
        public Visibility EmergencyLightingVisibility { get; set; }
        public Visibility EmergencyPowerSupplyVisibility { get; set; }

        /// <summary>
        /// Option lists shown by the filter controls. Each property setter replaces the whole list
        /// and raises a change. The region, light colour, IP and IK lists are afterwards extended
        /// in place, which raises nothing, so their loaders refresh the default collection view by
        /// hand.
        /// </summary>
        private List<string> _regions = [];
        private List<string> _group1Elements = [];
        private List<string> _group2Elements = [];
        private List<string> _ip = [];
        private List<string> _ik = [];
        private List<string> _productTypes = [];
        private List<string> _applications = [];
        private List<string> _mountingTypes = [];
        private List<string> _lampTypes = [];
        private List<string> _sockets = [];
        private List<string> _lightDistributions = [];
        private List<string> _lightColours = [];
        private List<string> _lightDistributionTypes = [];
        private List<string> _shapes = [];
        private List<string> _labels = [];
        private List<string> _emergencyLighting = [];
        private List<string> _emergencyPowerSupplies = [];

        /// <summary>
        /// Once LoadRegionFilter has run, index 0 always holds the Translations.Region placeholder.
        /// FillSearchCriteria, GetArticlesFromSelectedRegion, RegionSelectionChanged and
        /// LoadLastRegion all read Regions[0] and treat that entry as having no region filter.
        /// </summary>
        public List<string> Regions
        {
            get => _regions;
            set
            {
                _regions = value;
                RaisePropertyChanged(nameof(Regions));
            }
        }
        public List<string> Group1Elements
        {
            get => _group1Elements;
            set
            {
                _group1Elements = value;
                RaisePropertyChanged(nameof(Group1Elements));
            }
        }
        public List<string> Group2Elements
        {
            get => _group2Elements;
            set
            {
                _group2Elements = value;
                RaisePropertyChanged(nameof(Group2Elements));
            }
        }
        /// <summary>
        /// Index 0 is "-" after LoadSafetyFilter, followed by the IP values of the summary. Ik is
        /// built the same way.
        /// </summary>
        public List<string> Ip
        {
            get => _ip;
            set
            {
                _ip = value;
                RaisePropertyChanged(nameof(Ip));
            }
        }
        public List<string> Ik
        {
            get => _ik;
            set
            {
                _ik = value;
                RaisePropertyChanged(nameof(Ik));
            }
        }
        public List<string> ProductTypes
        {
            get => _productTypes;
            set
            {
                _productTypes = value;
                RaisePropertyChanged(nameof(ProductTypes));
            }
        }
        public List<string> Applications
        {
            get => _applications;
            set
            {
                _applications = value;
                RaisePropertyChanged(nameof(Applications));
            }
        }
        public List<string> MountingTypes
        {
            get => _mountingTypes;
            set
            {
                _mountingTypes = value;
                RaisePropertyChanged(nameof(MountingTypes));
            }
        }
        public List<string> LampTypes
        {
            get => _lampTypes;
            set
            {
                _lampTypes = value;
                RaisePropertyChanged(nameof(LampTypes));
            }
        }
        public List<string> Sockets
        {
            get => _sockets;
            set
            {
                _sockets = value;
                RaisePropertyChanged(nameof(Sockets));
            }
        }
        public List<string> LightDistributions
        {
            get => _lightDistributions;
            set
            {
                _lightDistributions = value;
                RaisePropertyChanged(nameof(LightDistributions));
            }
        }
        public List<string> LightColours
        {
            get => _lightColours;
            set
            {
                _lightColours = value;
                RaisePropertyChanged(nameof(LightColours));
            }
        }
        public List<string> LightDistributionTypes
        {
            get => _lightDistributionTypes;
            set
            {
                _lightDistributionTypes = value;
                RaisePropertyChanged(nameof(LightDistributionTypes));
            }
        }
        public List<string> Shapes
        {
            get => _shapes;
            set
            {
                _shapes = value;
                RaisePropertyChanged(nameof(Shapes));
            }
        }
        public List<string> Labels
        {
            get => _labels;
            set
            {
                _labels = value;
                RaisePropertyChanged(nameof(Labels));
            }
        }
        /// <summary>
        /// Holds only the display texts of the summary's emergency lighting dictionary, not its
        /// keys. The keys are recovered when a selection arrives.
        /// </summary>
        public List<string> EmergencyLighting
        {
            get => _emergencyLighting;
            set
            {
                _emergencyLighting = value;
                RaisePropertyChanged(nameof(EmergencyLighting));
            }
        }
        public List<string> EmergencyPowerSupplies
        {
            get => _emergencyPowerSupplies;
            set
            {
                _emergencyPowerSupplies = value;
                RaisePropertyChanged(nameof(EmergencyPowerSupplies));
            }
        }
        /// <summary>
        /// Stays empty unless more than one search table is passed and comprehensive search is off.
        /// It has no change notification of its own and is announced by the all-properties call in
        /// HideEmptyFilters.
        /// </summary>
        public List<SearchTableLocationInformation> Databases { get; set; } = [];

        /// <summary>
        /// Starts as a default instance. It is replaced by the matching search table only when a
        /// database choice is offered.
        /// </summary>
        private SearchTableLocationInformation _selectedDatabase = new();
        public SearchTableLocationInformation SelectedDatabase
        {
            get => _selectedDatabase;
            set
            {
                _selectedDatabase = value;
                RaisePropertyChanged(nameof(SelectedDatabase));
            }
        }

        /// <summary>
        /// Set through the property by LoadRegionFilter and LoadLastRegion. RegionSelectionChanged
        /// writes the field directly, so that path raises no SelectedRegion change.
        /// </summary>
        private string _selectedRegion = string.Empty;
        public string SelectedRegion
        {
            get => _selectedRegion;
            set
            {
                _selectedRegion = value;
                RaisePropertyChanged(nameof(SelectedRegion));
            }
        }

        /// <summary>
        /// Holds "-" after LoadSafetyFilter. That value and blank are not counted in the safety
        /// header, but FillSearchCriteria passes the string on unchanged. _selectedIk behaves the
        /// same way.
        /// </summary>
        private string _selectedIp = string.Empty;
        public string SelectedIp
        {
            get => _selectedIp;
            set
            {
                _selectedIp = value;
                RaisePropertyChanged(nameof(SelectedIp));
            }
        }

        private string _selectedIk = string.Empty;
        public string SelectedIk
        {
            get => _selectedIk;
            set
            {
                _selectedIk = value;
                RaisePropertyChanged(nameof(SelectedIk));
            }
        }

        /// <summary>
        /// Reset to "-" by LoadLightColourFilter. Like the IP and IK strings, the "-" value is
        /// passed to the criteria as it is.
        /// </summary>
        private string _selectedLightColour = string.Empty;
        public string SelectedLightColour
        {
            get => _selectedLightColour;
            set
            {
                _selectedLightColour = value;
                RaisePropertyChanged(nameof(SelectedLightColour));
            }
        }

        /// <summary>
        /// Current multi-select choices. Each handler replaces its list wholesale instead of
        /// editing it, and FillSearchCriteria hands the list references straight into
        /// SearchCriteria. ResetFilters empties all of them before the groups are reloaded.
        /// </summary>
        private List<string> _selectedGroup1Elements = [];
        private List<string> _selectedGroup2Elements = [];
        private List<string> _selectedProductTypes = [];
        private List<string> _selectedApplications = [];
        private List<string> _selectedMountingTypes = [];
        private List<string> _selectedLampTypes = [];
        private List<string> _selectedSockets = [];
        private List<string> _selectedLightDistributions = [];
        private List<string> _selectedLightDistributionTypes = [];
        private List<string> _selectedShapes = [];
        private List<string> _selectedLabels = [];
        /// <summary>
        /// Maps each chosen emergency lighting property to its display text. The keys go into the
        /// criteria, and the entry count goes into the header.
        /// </summary>
        private Dictionary<EmergencyLightingProperty, string> _selectedEmergencyLighting = [];
        private List<string> _selectedEmergencyPowerSupplies = [];

        /// <summary>
        /// The twelve dimension bounds are nullable, and null means no bound. Every setter raises
        /// its own change, recounts the group header and calls Search, which returns at once while
        /// _initializing is set. No setter checks that min stays below max.
        /// </summary>
        private int? _selectedInstallationLengthMin;
        public int? SelectedInstallationLengthMin
        {
            get => _selectedInstallationLengthMin;
            set
            {
                _selectedInstallationLengthMin = value;
                InstallationDimensionsValueChanged(nameof(SelectedInstallationLengthMin));
            }
        }
        private int? _selectedInstallationLengthMax;
        public int? SelectedInstallationLengthMax
        {
            get => _selectedInstallationLengthMax;
            set
            {
                _selectedInstallationLengthMax = value;
                InstallationDimensionsValueChanged(nameof(SelectedInstallationLengthMax));
            }
        }

        private int? _selectedInstallationWidthMin;
        public int? SelectedInstallationWidthMin
        {
            get => _selectedInstallationWidthMin;
            set
            {
                _selectedInstallationWidthMin = value;
                InstallationDimensionsValueChanged(nameof(SelectedInstallationWidthMin));
            }
        }
        private int? _selectedInstallationWidthMax;
        public int? SelectedInstallationWidthMax
        {
            get => _selectedInstallationWidthMax;
            set
            {
                _selectedInstallationWidthMax = value;
                InstallationDimensionsValueChanged(nameof(SelectedInstallationWidthMax));
            }
        }

        private int? _selectedInstallationDepthMin;
        public int? SelectedInstallationDepthMin
        {
            get => _selectedInstallationDepthMin;
            set
            {
                _selectedInstallationDepthMin = value;
                InstallationDimensionsValueChanged(nameof(SelectedInstallationDepthMin));
            }
        }
        private int? _selectedInstallationDepthMax;
        public int? SelectedInstallationDepthMax
        {
            get => _selectedInstallationDepthMax;
            set
            {
                _selectedInstallationDepthMax = value;
                InstallationDimensionsValueChanged(nameof(SelectedInstallationDepthMax));
            }
        }

        /// <summary>
        /// The shape dimensions work like the installation ones, but they recount the shape and
        /// dimensions header instead of the mounting header.
        /// </summary>
        private int? _selectedLengthMin;
        public int? SelectedLengthMin
        {
            get => _selectedLengthMin;
            set
            {
                _selectedLengthMin = value;
                DimensionsValueChanged(nameof(SelectedLengthMin));
            }
        }
        private int? _selectedLengthMax;
        public int? SelectedLengthMax
        {
            get => _selectedLengthMax;
            set
            {
                _selectedLengthMax = value;
                DimensionsValueChanged(nameof(SelectedLengthMax));
            }
        }

        private int? _selectedWidthMin;
        public int? SelectedWidthMin
        {
            get => _selectedWidthMin;
            set
            {
                _selectedWidthMin = value;
                DimensionsValueChanged(nameof(SelectedWidthMin));
            }
        }
        private int? _selectedWidthMax;
        public int? SelectedWidthMax
        {
            get => _selectedWidthMax;
            set
            {
                _selectedWidthMax = value;
                DimensionsValueChanged(nameof(SelectedWidthMax));
            }
        }

        private int? _selectedHeightMin;
        public int? SelectedHeightMin
        {
            get => _selectedHeightMin;
            set
            {
                _selectedHeightMin = value;
                DimensionsValueChanged(nameof(SelectedHeightMin));
            }
        }
        private int? _selectedHeightMax;
        public int? SelectedHeightMax
        {
            get => _selectedHeightMax;
            set
            {
                _selectedHeightMax = value;
                DimensionsValueChanged(nameof(SelectedHeightMax));
            }
        }

        /// <summary>
        /// Expander open states. Only ResetFilters changes them here, and it closes all thirteen.
        /// </summary>
        private bool _group1ExpanderExpanded;
        public bool Group1ExpanderExpanded
        {
            get => _group1ExpanderExpanded;
            set
            {
                _group1ExpanderExpanded = value;
                RaisePropertyChanged(nameof(Group1ExpanderExpanded));
            }
        }

        private bool _group2ExpanderExpanded;
        public bool Group2ExpanderExpanded
        {
            get => _group2ExpanderExpanded;
            set
            {
                _group2ExpanderExpanded = value;
                RaisePropertyChanged(nameof(Group2ExpanderExpanded));
            }
        }

        private bool _applicationAreaExpanderExpanded;
        public bool ApplicationAreaExpanderExpanded
        {
            get => _applicationAreaExpanderExpanded;
            set
            {
                _applicationAreaExpanderExpanded = value;
                RaisePropertyChanged(nameof(ApplicationAreaExpanderExpanded));
            }
        }

        private bool _mountingExpanderExpanded;
        public bool MountingExpanderExpanded
        {
            get => _mountingExpanderExpanded;
            set
            {
                _mountingExpanderExpanded = value;
                RaisePropertyChanged(nameof(MountingExpanderExpanded));
            }
        }

        private bool _lampTypeExpanderExpanded;
        public bool LampTypeExpanderExpanded
        {
            get => _lampTypeExpanderExpanded;
            set
            {
                _lampTypeExpanderExpanded = value;
                RaisePropertyChanged(nameof(LampTypeExpanderExpanded));
            }
        }

        private bool _socketExpanderExpanded;
        public bool SocketExpanderExpanded
        {
            get => _socketExpanderExpanded;
            set
            {
                _socketExpanderExpanded = value;
                RaisePropertyChanged(nameof(SocketExpanderExpanded));
            }
        }

        private bool _powerExpanderExpanded;
        public bool PowerExpanderExpanded
        {
            get => _powerExpanderExpanded;
            set
            {
                _powerExpanderExpanded = value;
                RaisePropertyChanged(nameof(PowerExpanderExpanded));
            }
        }

        private bool _fluxExpanderExpanded;
        public bool FluxExpanderExpanded
        {
            get => _fluxExpanderExpanded;
            set
            {
                _fluxExpanderExpanded = value;
                RaisePropertyChanged(nameof(FluxExpanderExpanded));
            }
        }

        private bool _lightColourExpanderExpanded;
        public bool LightColourExpanderExpanded
        {
            get => _lightColourExpanderExpanded;
            set
            {
                _lightColourExpanderExpanded = value;
                RaisePropertyChanged(nameof(LightColourExpanderExpanded));
            }
        }

        private bool _lightDistributionExpanderExpanded;
        public bool LightDistributionExpanderExpanded
        {
            get => _lightDistributionExpanderExpanded;
            set
            {
                _lightDistributionExpanderExpanded = value;
                RaisePropertyChanged(nameof(LightDistributionExpanderExpanded));
            }
        }

        private bool _shapeAndDimensionsExpanderExpanded;
        public bool ShapeAndDimensionsExpanderExpanded
        {
            get => _shapeAndDimensionsExpanderExpanded;
            set
            {
                _shapeAndDimensionsExpanderExpanded = value;
                RaisePropertyChanged(nameof(ShapeAndDimensionsExpanderExpanded));
            }
        }

        private bool _safetyExpanderExpanded;
        public bool SafetyExpanderExpanded
        {
            get => _safetyExpanderExpanded;
            set
            {
                _safetyExpanderExpanded = value;
                RaisePropertyChanged(nameof(SafetyExpanderExpanded));
            }
        }

        private bool _emergencyExpanderExpanded;
        public bool EmergencyExpanderExpanded
        {
            get => _emergencyExpanderExpanded;
            set
            {
                _emergencyExpanderExpanded = value;
                RaisePropertyChanged(nameof(EmergencyExpanderExpanded));
            }
        }

        /// <summary>
        /// Slider limits are floored and ceiled to whole numbers in LoadPowerFilter and announced
        /// there by hand, because these auto-properties raise nothing. UpdatePowerFilterHeader
        /// compares the thumbs against them to decide whether a range counts as narrowed.
        /// </summary>
        public double ValueMinTotalPower { get; set; }
        public double ValueMaxTotalPower { get; set; }

        private double _lowerValueTotalPower;
        public double LowerValueTotalPower
        {
            get => _lowerValueTotalPower;
            set
            {
                // The lower thumb is floored and the upper ceiled, so a range like 12.4 to 87.2
                // becomes 12 to 88 and never narrows inward through rounding.
                _lowerValueTotalPower = Math.Floor(value);
                // The rounded value is stored even when it passes the other thumb. In that case
                // ValidateValues only skips the notification and the header update.
                ValidateValues(nameof(LowerValueTotalPower), _lowerValueTotalPower, _upperValueTotalPower,
                    UpdatePowerFilterHeader);
            }
        }
        private double _upperValueTotalPower;
        public double UpperValueTotalPower
        {
            get => _upperValueTotalPower;
            set
            {
                // Ceiling pairs with the Floor in the lower setter. An upper value of 57.01 is
                // kept as 58, so it still includes articles at 57.01.
                _upperValueTotalPower = Math.Ceiling(value);
                ValidateValues(nameof(UpperValueTotalPower), _lowerValueTotalPower, _upperValueTotalPower,
                    UpdatePowerFilterHeader);
            }
        }

        public double ValueMinLampPower { get; set; }
        public double ValueMaxLampPower { get; set; }

        private double _lowerValueLampPower;
        public double LowerValueLampPower
        {
            get => _lowerValueLampPower;
            set
            {
                _lowerValueLampPower = Math.Floor(value);
                ValidateValues(nameof(LowerValueLampPower), _lowerValueLampPower, _upperValueLampPower,
                    UpdatePowerFilterHeader);
            }
        }
        private double _upperValueLampPower;
        public double UpperValueLampPower
        {
            get => _upperValueLampPower;
            set
            {
                _upperValueLampPower = Math.Ceiling(value);
                ValidateValues(nameof(UpperValueLampPower), _lowerValueLampPower, _upperValueLampPower,
                    UpdatePowerFilterHeader);
            }
        }

        public double ValueMinEfficacy { get; set; }
        public double ValueMaxEfficacy { get; set; }

        private double _lowerValueEfficacy;
        public double LowerValueEfficacy
        {
            get => _lowerValueEfficacy;
            set
            {
                _lowerValueEfficacy = Math.Floor(value);
                ValidateValues(nameof(LowerValueEfficacy), _lowerValueEfficacy, _upperValueEfficacy,
                    UpdatePowerFilterHeader);
            }
        }
        private double _upperValueEfficacy;
        public double UpperValueEfficacy
        {
            get => _upperValueEfficacy;
            set
            {
                _upperValueEfficacy = Math.Ceiling(value);
                ValidateValues(nameof(UpperValueEfficacy), _lowerValueEfficacy, _upperValueEfficacy,
                    UpdatePowerFilterHeader);
            }
        }

        public double ValueMinTotalFlux { get; set; }
        public double ValueMaxTotalFlux { get; set; }

        private double _lowerValueTotalFlux;
        public double LowerValueTotalFlux
        {
            get => _lowerValueTotalFlux;
            set
            {
                _lowerValueTotalFlux = Math.Floor(value);
                // The flux sliders use the same floor and ceiling rule as power, but they rebuild
                // the flux header instead.
                ValidateValues(nameof(LowerValueTotalFlux), _lowerValueTotalFlux, _upperValueTotalFlux,
                    UpdateLuminousFluxFilterHeader);
            }
        }
        private double _upperValueTotalFlux;
        public double UpperValueTotalFlux
        {
            get => _upperValueTotalFlux;
            set
            {
                _upperValueTotalFlux = Math.Ceiling(value);
                ValidateValues(nameof(UpperValueTotalFlux), _lowerValueTotalFlux, _upperValueTotalFlux,
                    UpdateLuminousFluxFilterHeader);
            }
        }

        public double ValueMinLampFlux { get; set; }
        public double ValueMaxLampFlux { get; set; }

        private double _lowerValueLampFlux;
        public double LowerValueLampFlux
        {
            get => _lowerValueLampFlux;
            set
            {
                _lowerValueLampFlux = Math.Floor(value);
                ValidateValues(nameof(LowerValueLampFlux), _lowerValueLampFlux, _upperValueLampFlux,
                    UpdateLuminousFluxFilterHeader);
            }
        }
        private double _upperValueLampFlux;
        public double UpperValueLampFlux
        {
            get => _upperValueLampFlux;
            set
            {
                _upperValueLampFlux = Math.Ceiling(value);
                ValidateValues(nameof(UpperValueLampFlux), _lowerValueLampFlux, _upperValueLampFlux,
                    UpdateLuminousFluxFilterHeader);
            }
        }

        /// <summary>
        /// Colour temperatures are whole ints, so unlike the power and flux sliders these setters
        /// apply no rounding.
        /// </summary>
        public int ValueMinColourTemperature { get; set; }
        public int ValueMaxColourTemperature { get; set; }

        private int _lowerValueColourTemperature;
        public int LowerValueColourTemperature
        {
            get => _lowerValueColourTemperature;
            set
            {
                // The value is compared against the current upper temperature. If it would lie
                // above it, the field still changes but nothing is announced.
                _lowerValueColourTemperature = value;
                ValidateValues(nameof(LowerValueColourTemperature), _lowerValueColourTemperature,
                    _upperValueColourTemperature, UpdateLightColourFilterHeader);
            }
        }
        private int _upperValueColourTemperature;
        public int UpperValueColourTemperature
        {
            get => _upperValueColourTemperature;
            set
            {
                _upperValueColourTemperature = value;
                ValidateValues(nameof(UpperValueColourTemperature), _lowerValueColourTemperature,
                    _upperValueColourTemperature, UpdateLightColourFilterHeader);
            }
        }

        /// <summary>
        /// Upper limit of the CRI slider. The lower end is fixed at 0, which is also the value the
        /// header treats as unfiltered.
        /// </summary>
        public int ValueMaxCri { get; set; }

        private int _valueCri;
        public int ValueCri
        {
            get => _valueCri;
            set
            {
                _valueCri = value;
                // Passing 0 as the lower value means the change is raised for any non-negative CRI
                // and skipped only for a negative one.
                ValidateValues(nameof(ValueCri), 0, _valueCri, UpdateLightColourFilterHeader);
            }
        }

        /// <summary>
        /// Expander header texts. The Update*FilterHeader methods rebuild them as the group name,
        /// plus the count of active selections in brackets when that count is above zero.
        /// </summary>
        private string _headerGroup1 = string.Empty;
        public string HeaderGroup1
        {
            get => _headerGroup1;
            set
            {
                _headerGroup1 = value;
                RaisePropertyChanged(nameof(HeaderGroup1));
            }
        }

        private string _headerGroup2 = string.Empty;
        public string HeaderGroup2
        {
            get => _headerGroup2;
            set
            {
                _headerGroup2 = value;
                RaisePropertyChanged(nameof(HeaderGroup2));
            }
        }

        private string _headerApplicationArea = string.Empty;
        public string HeaderApplicationArea
        {
            get => _headerApplicationArea;
            set
            {
                _headerApplicationArea = value;
                RaisePropertyChanged(nameof(HeaderApplicationArea));
            }
        }

        private string _headerMounting = string.Empty;
        public string HeaderMounting
        {
            get => _headerMounting;
            set
            {
                _headerMounting = value;
                RaisePropertyChanged(nameof(HeaderMounting));
            }
        }

        private string _headerLampType = string.Empty;
        public string HeaderLampType
        {
            get => _headerLampType;
            set
            {
                _headerLampType = value;
                RaisePropertyChanged(nameof(HeaderLampType));
            }
        }

        private string _headerSocket = string.Empty;
        public string HeaderSocket
        {
            get => _headerSocket;
            set
            {
                _headerSocket = value;
                RaisePropertyChanged(nameof(HeaderSocket));
            }
        }

        private string _headerPower = string.Empty;
        public string HeaderPower
        {
            get => _headerPower;
            set
            {
                _headerPower = value;
                RaisePropertyChanged(nameof(HeaderPower));
            }
        }

        private string _headerFlux = string.Empty;
        public string HeaderFlux
        {
            get => _headerFlux;
            set
            {
                _headerFlux = value;
                RaisePropertyChanged(nameof(HeaderFlux));
            }
        }

        private string _headerLightColour = string.Empty;
        public string HeaderLightColour
        {
            get => _headerLightColour;
            set
            {
                _headerLightColour = value;
                RaisePropertyChanged(nameof(HeaderLightColour));
            }
        }

        private string _headerLightDistribution = string.Empty;
        public string HeaderLightDistribution
        {
            get => _headerLightDistribution;
            set
            {
                _headerLightDistribution = value;
                RaisePropertyChanged(nameof(HeaderLightDistribution));
            }
        }

        private string _headerShapeAndDimensions = string.Empty;
        public string HeaderShapeAndDimensions
        {
            get => _headerShapeAndDimensions;
            set
            {
                _headerShapeAndDimensions = value;
                RaisePropertyChanged(nameof(HeaderShapeAndDimensions));
            }
        }

        private string _headerSafety = string.Empty;
        public string HeaderSafety
        {
            get => _headerSafety;
            set
            {
                _headerSafety = value;
                RaisePropertyChanged(nameof(HeaderSafety));
            }
        }

        private string _headerEmergency = string.Empty;
        public string HeaderEmergency
        {
            get => _headerEmergency;
            set
            {
                _headerEmergency = value;
                RaisePropertyChanged(nameof(HeaderEmergency));
            }
        }

        /// <summary>
        /// Guard read only by Search, which returns without filtering while it is true. The
        /// constructor sets it around LoadRegionFilter, and InitializeFilters and ResetFilters set
        /// it too. InitializeFilters clears it on exit, whatever value it had before.
        /// </summary>
        private bool _initializing;
        /// <summary>
        /// Used only for the zero checks that decide whether the two dimension groups are shown.
        /// </summary>
        private readonly ICompareService _compareService;

        /// <summary>
        /// The order matters. Commands come first. The full-list summary comes next, because
        /// LoadRegionFilter draws the region names from it. Then come the region list and the saved
        /// region, which may swap the summary for that region's articles before the filters are
        /// loaded from it. HideEmptyFilters runs last, so its checks and its all-properties
        /// notification see the finished state.
        /// </summary>
        public FilterViewModel(DatabaseAccess databaseAccess, LocalizedConfiguration config,
            List<SearchTableLocationInformation> searchTablePaths)
        {
            _databaseAccess = databaseAccess;
            _config = config;
            _compareService = new CompareService();

            InitializeCommands();
            LoadDatabaseSelection(searchTablePaths);
            _pip = new StandardProductInformationProvider();
            // Built from all articles first, so that the region list offers every region whichever
            // one is restored.
            _searchPossibilities = _pip.GetProductInformation(_databaseAccess.Articles);

            // Selecting the placeholder inside LoadRegionFilter happens under the guard, so no
            // search can run before the filters exist.
            _initializing = true;
            LoadRegionFilter();
            _initializing = false;

            // LoadLastRegion runs after the guard is cleared, but it only posts its Search, which
            // runs after construction has finished.
            if (LoadLastRegion())
            {
                // If no DatabaseAccess region has the restored name, the summary is built from an
                // empty list and every filter group ends up empty.
                var region = _databaseAccess.Regions.FirstOrDefault(r => r.Name.Equals(SelectedRegion));
                _searchPossibilities = _pip.GetProductInformation(region?.UsedInArticles ?? []);
            }
            else
            {
                // Without a restored region, all articles are shown unfiltered. With one,
                // LoadLastRegion has already posted a Search instead.
                LoadAllArticles();
            }
            InitializeFilters();
            // Visibilities are computed only after the filters are loaded from the final summary.
            HideEmptyFilters();
        }

        /// <summary>
        /// Offers a database choice only when there is more than one search table and comprehensive
        /// search is off. The entry whose internal name equals that of the open DatabaseAccess is
        /// preselected. First throws InvalidOperationException if none matches, so the list must
        /// contain the open database.
        /// </summary>
        private void LoadDatabaseSelection(List<SearchTableLocationInformation> searchTablePaths)
        {
            if (searchTablePaths.Count > 1 && !_config.ComprehensiveSearch)
            {
                Databases = searchTablePaths;
                DatabaseVisibility = Visibility.Visible;
                SelectedDatabase = Databases.First(x => x.DatabaseInternalName.Equals(_databaseAccess.DatabaseInternalName));

                DatabaseSelectionChangedCommand = new RelayCommand(DatabaseSelectionChanged);
            }
            else
            {
                DatabaseVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Restores the region that RegionSelectionChanged persisted. It declines when the saved
        /// name is empty, is not in the current region list, or is the placeholder at index 0, and
        /// then leaves the placeholder selected. Regions must already be filled by
        /// LoadRegionFilter.
        /// </summary>
        private bool LoadLastRegion()
        {
            var lastRegion = Settings.Default.LastRegion;

            // Contains is checked before Regions[0] is read, and a list that contains the name
            // cannot be empty. For example, a saved name that is not among the regions returns
            // false without touching the selection.
            if (string.IsNullOrEmpty(lastRegion) || !Regions.Contains(lastRegion)
                || lastRegion.Equals(Regions[0]))
            {
                return false;
            }

            SelectedRegion = lastRegion;
            // Posted at Loaded priority instead of called directly. The filters are loaded only
            // after this method returns, and ShowResult handlers can only be attached once the
            // constructor has finished.
            Dispatcher.CurrentDispatcher.BeginInvoke(Search, DispatcherPriority.Loaded);

            return true;
        }

        /// <summary>
        /// Shows the whole article list once the dispatcher reaches Loaded priority. It is posted
        /// for the same reason as the Search in LoadLastRegion.
        /// </summary>
        private void LoadAllArticles()
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(() =>
            {
                InvokeShowResult(_databaseAccess.Articles.ToList());
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Reloads every filter group from the current _searchPossibilities under the _initializing
        /// guard. Any Search reached while options and bounds are being reassigned therefore
        /// returns without filtering.
        /// </summary>
        private void InitializeFilters()
        {
            _initializing = true;

            LoadGroup1Filter();
            LoadGroup2Filter();
            LoadApplicationAreaFilter();
            LoadMountingFilter();
            LoadLampTypeFilter();
            LoadSocketFilter();
            LoadPowerFilter();
            LoadLuminousFluxFilter();
            LoadLightColourFilter();
            LoadLightDistributionFilter();
            LoadCaseFilter();
            LoadSafetyFilter();
            LoadEmergencyFilter();

            _initializing = false;
        }

        /// <summary>
        /// Shows a control only when the current summary gives it something to choose. An expander
        /// is collapsed once every control it holds is collapsed.
        /// </summary>
        private void HideEmptyFilters()
        {
            // A region change runs this again, so an expander hidden for the earlier region is
            // shown first.
            ApplicationAreaExpanderVisibility = MountingExpanderVisibility = LightDistributionExpanderVisibility =
                ShapeAndDimensionsExpanderVisibility = SafetyExpanderVisibility = EmergencyExpanderVisibility = Visibility.Visible;

            // Regions[0] is the placeholder, so more than two entries means at least two real
            // regions. With a single real region there is nothing to choose, and the selector is
            // hidden.
            RegionVisibility = GetVisibility(Regions.Count > 2);
            // The group expanders also need a configured display name. A blank name hides the
            // group even when group names exist.
            Group1ExpanderVisibility = GetVisibility(_searchPossibilities.Group1Names.Any()
                                                     && !string.IsNullOrWhiteSpace(_config.Group1DisplayName));
            Group2ExpanderVisibility = GetVisibility(_searchPossibilities.Group2Names.Any()
                                                     && !string.IsNullOrWhiteSpace(_config.Group2DisplayName));

            // Product types need at least two entries to be shown, while a single application is
            // enough for the applications list.
            ProductTypesVisibility = GetVisibility(_searchPossibilities.ProductTypes.Count() > 1);
            ApplicationsVisibility = GetVisibility(_searchPossibilities.Applications.Any());
            // Collapses the expander that holds both lists once neither has content. The same
            // pattern follows for mounting, light distribution, shape and dimensions, safety and
            // emergency.
            if (ProductTypesVisibility == Visibility.Collapsed && ApplicationsVisibility == Visibility.Collapsed)
            {
                ApplicationAreaExpanderVisibility = Visibility.Collapsed;
            }

            MountingTypesVisibility = GetVisibility(_searchPossibilities.MountingTypes.Any());
            // The installation inputs are shown when any installation bound in the summary is
            // non-zero.
            InstallationDimensionsVisibility = GetVisibility(InstallationDimensionsFilled());

            if (MountingTypesVisibility == Visibility.Collapsed
                && InstallationDimensionsVisibility == Visibility.Collapsed)
            {
                MountingExpanderVisibility = Visibility.Collapsed;
            }

            LampTypeExpanderVisibility = GetVisibility(_searchPossibilities.LampTypes.Any());
            // Sockets count as empty when the only entry is the translated no-socket text; see
            // SocketsFilled.
            SocketExpanderVisibility = GetVisibility(SocketsFilled());
            LightColourVisibility = GetVisibility(_searchPossibilities.LightColours.Any());
            LightDistributionsVisibility = GetVisibility(_searchPossibilities.LightDistributions.Any());
            LightDistributionTypesVisibility = GetVisibility(_searchPossibilities.LightDistributionTypes.Any());

            if (LightDistributionsVisibility == Visibility.Collapsed
                && LightDistributionTypesVisibility == Visibility.Collapsed)
            {
                LightDistributionExpanderVisibility = Visibility.Collapsed;
            }

            ShapesVisibility = GetVisibility(_searchPossibilities.Shapes.Any());
            DimensionsVisibility = GetVisibility(DimensionsFilled());

            if (ShapesVisibility == Visibility.Collapsed && DimensionsVisibility == Visibility.Collapsed)
            {
                ShapeAndDimensionsExpanderVisibility = Visibility.Collapsed;
            }

            IpVisibility = GetVisibility(_searchPossibilities.Ip.Any());
            IkVisibility = GetVisibility(_searchPossibilities.Ik.Any());
            LabelsVisibility = GetVisibility(_searchPossibilities.Labels.Any());

            // Safety is collapsed only when all three of IP, IK and labels have no entries.
            if (IpVisibility == Visibility.Collapsed
                && IkVisibility == Visibility.Collapsed
                && LabelsVisibility == Visibility.Collapsed)
            {
                SafetyExpanderVisibility = Visibility.Collapsed;
            }

            // Both emergency lists need at least two entries, so a single possible value hides its
            // list.
            EmergencyLightingVisibility = GetVisibility(_searchPossibilities.EmergencyLighting.Count > 1);
            EmergencyPowerSupplyVisibility = GetVisibility(_searchPossibilities.EmergencyPowerSupplies.Count() > 1);
                                            
            if (EmergencyLightingVisibility == Visibility.Collapsed
                && EmergencyPowerSupplyVisibility == Visibility.Collapsed)
            {
                EmergencyExpanderVisibility = Visibility.Collapsed;
            }

            // The visibilities raise no change of their own, so one change for all properties
            // shows them.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Collapsed rather than Hidden, so a filter that is not shown takes no layout space.
        /// </summary>
        private static Visibility GetVisibility(bool shouldBeShown)
        {
            return shouldBeShown ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// True when the compare service finds any of the six installation bounds in the summary
        /// non-zero. When all six are zero, the installation inputs are hidden.
        /// </summary>
        private bool InstallationDimensionsFilled()
        {
            return _compareService.IsNotZero(_searchPossibilities.InstallationLength.Min)
                   || _compareService.IsNotZero(_searchPossibilities.InstallationLength.Max)
                   || _compareService.IsNotZero(_searchPossibilities.InstallationDepth.Min)
                   || _compareService.IsNotZero(_searchPossibilities.InstallationDepth.Max)
                   || _compareService.IsNotZero(_searchPossibilities.InstallationWidth.Min)
                   || _compareService.IsNotZero(_searchPossibilities.InstallationWidth.Max);
        }

        /// <summary>
        /// Same check as InstallationDimensionsFilled, applied to the six length, width and height
        /// bounds that control the shape dimensions inputs.
        /// </summary>
        private bool DimensionsFilled()
        {
            return _compareService.IsNotZero(_searchPossibilities.Length.Min)
                   || _compareService.IsNotZero(_searchPossibilities.Length.Max)
                   || _compareService.IsNotZero(_searchPossibilities.Width.Min)
                   || _compareService.IsNotZero(_searchPossibilities.Width.Max)
                   || _compareService.IsNotZero(_searchPossibilities.Height.Min)
                   || _compareService.IsNotZero(_searchPossibilities.Height.Max);
        }

        /// <summary>
        /// False for an empty socket list and for a list whose single entry equals
        /// Translations.NoSocket. Two entries count as filled, even if one of them is the no-socket
        /// text.
        /// </summary>
        private bool SocketsFilled()
        {
            return _searchPossibilities.Sockets.Any() &&
                     !(_searchPossibilities.Sockets.Count() == 1 && _searchPossibilities.Sockets.First().Equals(Translations.NoSocket));
        }

        /// <summary>
        /// False only when both temperature bounds are exactly 0. A null bound does not match the
        /// zero pattern and counts as filled. When this is false, FillSearchCriteria sends no
        /// colour temperature range at all.
        /// </summary>
        private bool ColourTemperatureFilled()
        {
            return _searchPossibilities.ColorTemperatures is not {Min: 0, Max: 0};
        }

        /// <summary>
        /// Closes every expander, drops all choices and reloads each group from the current
        /// summary. This puts the sliders back at their full bounds, the light colour, IP and IK
        /// back to "-", and the CRI back to 0. The region choice is kept, and no result is shown
        /// from here; ResetSearch does that afterwards.
        /// </summary>
        public void ResetFilters(bool searchOnReset = true)
        {
            // With searchOnReset false, the guard is raised already for the expander and list
            // steps. InitializeFilters then sets and clears it on its own.
            if (!searchOnReset)
            {
                _initializing = true;
            }

            Group1ExpanderExpanded = false;
            Group2ExpanderExpanded = false;
            ApplicationAreaExpanderExpanded = false;
            MountingExpanderExpanded = false;
            LampTypeExpanderExpanded = false;
            SocketExpanderExpanded = false;
            PowerExpanderExpanded = false;
            FluxExpanderExpanded = false;
            LightColourExpanderExpanded = false;
            LightDistributionExpanderExpanded = false;
            ShapeAndDimensionsExpanderExpanded = false;
            SafetyExpanderExpanded = false;
            EmergencyExpanderExpanded = false;

            // Selections are emptied before InitializeFilters because each loader recounts its
            // header from these fields. Kept choices would otherwise show up as counts against the
            // fresh lists.
            _selectedGroup1Elements = [];
            _selectedGroup2Elements = [];
            _selectedProductTypes = [];
            _selectedApplications = [];
            _selectedMountingTypes = [];
            _selectedLampTypes = [];
            _selectedSockets = [];
            _selectedLightDistributions = [];
            _selectedLightDistributionTypes = [];
            _selectedShapes = [];
            _selectedLabels = [];
            _selectedEmergencyLighting = [];
            _selectedEmergencyPowerSupplies = [];

            // Each option list is first swapped for an empty one, so bound controls receive an
            // empty list before the reloaded one arrives.
            Group1Elements = [];
            Group2Elements = [];
            ProductTypes = [];
            Applications = [];
            MountingTypes = [];
            LampTypes = [];
            Sockets = [];
            LightDistributions = [];
            LightDistributionTypes = [];
            Shapes = [];
            Labels = [];
            EmergencyLighting = [];
            EmergencyPowerSupplies = [];

            // Reloads from _searchPossibilities as it stands. A caller that changes region must
            // rebuild the summary before calling ResetFilters.
            InitializeFilters();

            // Nulling the dimension bounds goes through their setters, each of which calls Search.
            // The guard makes those twelve calls return until every bound is cleared, while the
            // mounting and shape headers still drop their dimension counts.
            _initializing = true;

            SelectedInstallationLengthMin = null;
            SelectedInstallationLengthMax = null;
            SelectedInstallationWidthMin = null;
            SelectedInstallationWidthMax = null;
            SelectedInstallationDepthMin = null;
            SelectedInstallationDepthMax = null;
            SelectedLengthMin = null;
            SelectedLengthMax = null;
            SelectedWidthMin = null;
            SelectedWidthMax = null;
            SelectedHeightMin = null;
            SelectedHeightMax = null;

            _initializing = false;
        }

        /// <summary>
        /// Binds every filter command to its handler and leaves the database command to
        /// LoadDatabaseSelection. The power, flux, colour temperature and CRI commands drop their
        /// parameter, because the handlers read the stored slider fields instead.
        /// </summary>
        private void InitializeCommands()
        {
            RegionSelectionChangedCommand = new RelayCommand(RegionSelectionChanged);
            Group1SelectionChangedCommand = new RelayCommand(Group1SelectionChanged);
            Group2SelectionChangedCommand = new RelayCommand(Group2SelectionChanged);
            ProductTypeSelectionChangedCommand = new RelayCommand(ProductTypeSelectionChanged);
            ApplicationSelectionChangedCommand = new RelayCommand(ApplicationSelectionChanged);
            MountingTypeSelectionChangedCommand = new RelayCommand(MountingTypeSelectionChanged);
            LampTypeSelectionChangedCommand = new RelayCommand(LampTypeSelectionChanged);
            SocketSelectionChangedCommand = new RelayCommand(SocketSelectionChanged);
            LightColourSelectionChangedCommand = new RelayCommand(LightColourSelectionChanged);
            LightDistributionSelectionChangedCommand = new RelayCommand(LightDistributionSelectionChanged);
            LightDistributionTypeSelectionChangedCommand = new RelayCommand(LightDistributionTypeSelectionChanged);
            ShapeSelectionChangedCommand = new RelayCommand(ShapeSelectionChanged);
            IkSelectionChangedCommand = new RelayCommand(IkSelectionChanged);
            IpSelectionChangedCommand = new RelayCommand(IpSelectionChanged);
            LabelSelectionChangedCommand = new RelayCommand(LabelSelectionChanged);
            EmergencyLightingSelectionChangedCommand = new RelayCommand(EmergencyLightingSelectionChanged);
            EmergencyPowerSupplySelectionChangedCommand = new RelayCommand(EmergencyPowerSupplySelectionChanged);
            TotalPowerSelectionChangedCommand = new RelayCommand(_ => UpdatePowerFilterHeaderAndSearch());
            LampPowerSelectionChangedCommand = new RelayCommand(_ => UpdatePowerFilterHeaderAndSearch());
            EfficacySelectionChangedCommand = new RelayCommand(_ => UpdatePowerFilterHeaderAndSearch());
            TotalFluxSelectionChangedCommand = new RelayCommand(_ => LuminousFluxSelectionChanged());
            LampFluxSelectionChangedCommand = new RelayCommand(_ => LuminousFluxSelectionChanged());
            ColourTemperatureSelectionChangedCommand = new RelayCommand(_ => ColourTemperatureSelectionChanged());
            CriSelectionChangedCommand = new RelayCommand(_ => ColourTemperatureSelectionChanged());
            ResetCommand = new RelayCommand(_ => ResetSearch());
        }

        /// <summary>
        /// Unlike Search, the reset shows the selected region's article list as it is, with no
        /// criteria applied. It then raises ResetArticleSearch for listeners.
        /// </summary>
        public void ResetSearch()
        {
            ResetFilters();
            // Read after ResetFilters, so the region kept through the reset decides which articles
            // are shown.
            var result = GetArticlesFromSelectedRegion();
            InvokeShowResult(result);
            InvokeResetArticleSearch();
        }

        /// <summary>
        /// The placeholder at index 0 yields a new list of all articles. A named region yields its
        /// UsedInArticles list itself, and a name that matches no region yields an empty list.
        /// </summary>
        public List<Article> GetArticlesFromSelectedRegion()
        {
            return _selectedRegion.Equals(Regions[0])
                    ? _databaseAccess.Articles.ToList()
                    : _databaseAccess.Regions.FirstOrDefault(r => r.Name.Equals(SelectedRegion))?.UsedInArticles ?? [];
        }

        /// <summary>
        /// Filters the complete article list every time and leaves the region to
        /// SearchCriteria.Region, instead of starting from the selected region's articles. A new
        /// FilterService is created on each call.
        /// </summary>
        private void Search()
        {
            if (_initializing)
            {
                return;
            }

            var filter = FillSearchCriteria();
            var filterService = new FilterService();
            // ToList takes the current article sequence into a list for the filter call.
            var articles = _databaseAccess.Articles.ToList();

            var result = filterService.FilterArticles(articles, filter);

            // Every completed search reaches the view through ShowResult, even when the result is
            // empty.
            InvokeShowResult(result);
        }

        private SearchCriteria FillSearchCriteria()
        {
            // The region placeholder becomes an empty string, so the placeholder text never
            // reaches the filter as a region name. Slider ranges are passed as they stand, even at
            // full bounds. Dimension ranges may hold nulls, and the colour temperature range is
            // null when the summary has no temperatures. Emergency lighting passes only the
            // dictionary keys.
            var criteria = new SearchCriteria
            {
                Region = _selectedRegion.Equals(Regions[0]) ? string.Empty : _selectedRegion,
                Group1 = _selectedGroup1Elements,
                Group2 = _selectedGroup2Elements,
                ProductType = _selectedProductTypes,
                Application = _selectedApplications,
                MountingType = _selectedMountingTypes,
                InstallationLength = new Range(_selectedInstallationLengthMin, _selectedInstallationLengthMax),
                InstallationWidth = new Range(_selectedInstallationWidthMin, _selectedInstallationWidthMax),
                InstallationDepth = new Range(_selectedInstallationDepthMin, _selectedInstallationDepthMax),
                LampType = _selectedLampTypes,
                Socket = _selectedSockets,
                TotalPower = new Range<double>(_lowerValueTotalPower, _upperValueTotalPower),
                LampPower = new Range<double>(_lowerValueLampPower, _upperValueLampPower),
                Efficacy = new Range<double>(_lowerValueEfficacy, _upperValueEfficacy),
                TotalFlux = new Range<double>(_lowerValueTotalFlux, _upperValueTotalFlux),
                LampFlux = new Range<double>(_lowerValueLampFlux, _upperValueLampFlux),
                LightColour = _selectedLightColour,
                ColourTemperature = ColourTemperatureFilled() ? new Range(_lowerValueColourTemperature, _upperValueColourTemperature) : null,
                Cri = _valueCri,
                DcLightDistribution = _selectedLightDistributions,
                LightDistributionType = _selectedLightDistributionTypes,
                Shape = _selectedShapes,
                Length = new Range(_selectedLengthMin, _selectedLengthMax),
                Width = new Range(_selectedWidthMin, _selectedWidthMax),
                Height = new Range(_selectedHeightMin, _selectedHeightMax),
                Ip = _selectedIp,
                Ik = _selectedIk,
                Label = _selectedLabels,
                EmergencyLightingProperties = _selectedEmergencyLighting.Keys.ToList(),
                EmergencyPowerSupply = _selectedEmergencyPowerSupplies
            };

            return criteria;
        }

        /// <summary>
        /// Raises the change and rebuilds the header only while lower is at most upper. For
        /// example, with lower 50 and upper 40 neither happens, yet the setter has already stored
        /// the value, so the getter returns it.
        /// </summary>
        private void ValidateValues(string propertyName, double lowerValue, double upperValue, Action updateHeader)
        {
            if (lowerValue <= upperValue)
            {
                RaisePropertyChanged(propertyName);
                updateHeader();
            }
        }

        private void LoadRegionFilter()
        {
            // The placeholder goes first so that index 0 can mean all regions everywhere in this
            // class.
            Regions = [Translations.Region];
            Regions.AddRange(_searchPossibilities.Regions);

            // AddRange changes the list after its setter has raised the change, so the default
            // collection view is refreshed to show the added regions.
            CollectionViewSource.GetDefaultView(Regions).Refresh();
            SelectedRegion = Translations.Region; // force set regionFilter to default so search isn't triggered
        }

        /// <summary>
        /// Each loader copies the summary sequence into a new list, which the property setter
        /// announces, and then rebuilds the header from the current selections.
        /// </summary>
        private void LoadGroup1Filter()
        {
            Group1Elements = _searchPossibilities.Group1Names.ToList();
            UpdateGroup1FilterHeader();
        }
        private void LoadGroup2Filter()
        {
            Group2Elements = _searchPossibilities.Group2Names.ToList();
            UpdateGroup2FilterHeader();
        }

        /// <summary>
        /// Product types and applications share one expander and one header count.
        /// </summary>
        private void LoadApplicationAreaFilter()
        {
            ProductTypes = _searchPossibilities.ProductTypes.ToList();
            Applications = _searchPossibilities.Applications.ToList();
            UpdateApplicationAreaFilterHeader();
        }

        private void LoadMountingFilter()
        {
            MountingTypes = _searchPossibilities.MountingTypes.ToList();
            UpdateMountingFilterHeader();
        }

        private void LoadLampTypeFilter()
        {
            LampTypes = _searchPossibilities.LampTypes.ToList();
            UpdateLampTypeFilterHeader();
        }

        private void LoadSocketFilter()
        {
            Sockets = _searchPossibilities.Sockets.ToList();
            UpdateSocketFilterHeader();
        }

        /// <summary>
        /// Each of the three ranges is set in the same order: lower limit, lower thumb, upper
        /// limit, upper thumb. The thumbs therefore start at the full range and the header counts
        /// zero. A missing bound becomes 0 through GetValueOrDefault. For example, total power from
        /// 3.6 to 57.2 gives limits and thumbs of 3 and 58.
        /// </summary>
        private void LoadPowerFilter()
        {
            // Automatically set lower value to minimum value of found articles
            ValueMinTotalPower = Math.Floor(_searchPossibilities.TotalPower.Min.GetValueOrDefault());
            // Announced by hand because the limit properties are plain auto-properties.
            RaisePropertyChanged(nameof(ValueMinTotalPower));
            LowerValueTotalPower = Math.Floor(_searchPossibilities.TotalPower.Min.GetValueOrDefault());
            ValueMaxTotalPower = Math.Ceiling(_searchPossibilities.TotalPower.Max.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMaxTotalPower));
            UpperValueTotalPower = Math.Ceiling(_searchPossibilities.TotalPower.Max.GetValueOrDefault());

            ValueMinLampPower = Math.Floor(_searchPossibilities.LampPower.Min.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMinLampPower));
            LowerValueLampPower = Math.Floor(_searchPossibilities.LampPower.Min.GetValueOrDefault());
            ValueMaxLampPower = Math.Ceiling(_searchPossibilities.LampPower.Max.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMaxLampPower));
            UpperValueLampPower = Math.Ceiling(_searchPossibilities.LampPower.Max.GetValueOrDefault());

            ValueMinEfficacy = Math.Floor(_searchPossibilities.Efficacy.Min.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMinEfficacy));
            LowerValueEfficacy = Math.Floor(_searchPossibilities.Efficacy.Min.GetValueOrDefault());
            ValueMaxEfficacy = Math.Ceiling(_searchPossibilities.Efficacy.Max.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMaxEfficacy));
            UpperValueEfficacy = Math.Ceiling(_searchPossibilities.Efficacy.Max.GetValueOrDefault());

            UpdatePowerFilterHeader();
        }

        /// <summary>
        /// Follows the same sequence as LoadPowerFilter for total and lamp flux. Limits and thumbs
        /// coincide, so the flux header starts without a count.
        /// </summary>
        private void LoadLuminousFluxFilter()
        {
            // Automatically set lower value to minimum value of found articles
            ValueMinTotalFlux = Math.Floor(_searchPossibilities.TotalFlux.Min.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMinTotalFlux));
            LowerValueTotalFlux = Math.Floor(_searchPossibilities.TotalFlux.Min.GetValueOrDefault());
            ValueMaxTotalFlux = Math.Ceiling(_searchPossibilities.TotalFlux.Max.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMaxTotalFlux));
            UpperValueTotalFlux = Math.Ceiling(_searchPossibilities.TotalFlux.Max.GetValueOrDefault());

            ValueMinLampFlux = Math.Floor(_searchPossibilities.LampFlux.Min.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMinLampFlux));
            LowerValueLampFlux = Math.Floor(_searchPossibilities.LampFlux.Min.GetValueOrDefault());
            ValueMaxLampFlux = Math.Ceiling(_searchPossibilities.LampFlux.Max.GetValueOrDefault());
            RaisePropertyChanged(nameof(ValueMaxLampFlux));
            UpperValueLampFlux = Math.Ceiling(_searchPossibilities.LampFlux.Max.GetValueOrDefault());

            UpdateLuminousFluxFilterHeader();
        }

        private void LoadLightColourFilter()
        {
            // The "-" entry heads the list as the no-colour choice, and the header does not count
            // it.
            LightColours = ["-"];
            LightColours.AddRange(_searchPossibilities.LightColours);

            // AddRange changed the list after its setter had raised the change, so the collection
            // view is refreshed, as is done for the regions.
            CollectionViewSource.GetDefaultView(LightColours).Refresh();
            SelectedLightColour = "-"; // force set to default so search isn't triggered

            // Temperature limits and thumbs come straight from the summary, with 0 where a bound
            // is missing. Because they are equal, the light colour header starts without a
            // temperature count.
            ValueMinColourTemperature = _searchPossibilities.ColorTemperatures.Min.GetValueOrDefault();
            RaisePropertyChanged(nameof(ValueMinColourTemperature));
            LowerValueColourTemperature = _searchPossibilities.ColorTemperatures.Min.GetValueOrDefault();
            ValueMaxColourTemperature = _searchPossibilities.ColorTemperatures.Max.GetValueOrDefault();
            RaisePropertyChanged(nameof(ValueMaxColourTemperature));
            UpperValueColourTemperature = _searchPossibilities.ColorTemperatures.Max.GetValueOrDefault();

            // The summary gives CRI only an upper limit. The slider starts at 0, which counts as
            // unfiltered.
            ValueMaxCri = _searchPossibilities.ColorRenderingIndex;
            RaisePropertyChanged(nameof(ValueMaxCri));
            ValueCri = 0; // force set to default so search isn't triggered

            UpdateLightColourFilterHeader();
        }

        private void LoadLightDistributionFilter()
        {
            LightDistributions = _searchPossibilities.LightDistributions.ToList();
            LightDistributionTypes = _searchPossibilities.LightDistributionTypes.ToList();
            UpdateLightDistributionFilterHeader();
        }

        private void LoadCaseFilter()
        {
            Shapes = _searchPossibilities.Shapes.ToList();
            UpdateCaseFilterHeader();
        }

        private void LoadSafetyFilter()
        {
            // IP and IK each get a leading "-" entry and a view refresh after the in-place
            // AddRange, as the light colours do. Labels are a plain multi-select list.
            Ip = ["-"];
            Ip.AddRange(_searchPossibilities.Ip);

            CollectionViewSource.GetDefaultView(Ip).Refresh();
            SelectedIp = "-"; // force set to default so search isn't triggered

            Ik = ["-"];
            Ik.AddRange(_searchPossibilities.Ik);

            CollectionViewSource.GetDefaultView(Ik).Refresh();
            SelectedIk = "-"; // force set to default so search isn't triggered

            Labels = _searchPossibilities.Labels.ToList();
            UpdateSafetyFilterHeader();
        }

        private void LoadEmergencyFilter()
        {
            // Only the display texts of the emergency lighting dictionary are listed.
            // EmergencyLightingSelectionChanged maps the chosen texts back to their keys.
            EmergencyLighting = _searchPossibilities.EmergencyLighting.Values.ToList();
            EmergencyPowerSupplies = _searchPossibilities.EmergencyPowerSupplies.ToList();
            UpdateEmergencyFilterHeader();
        }

        /// <summary>
        /// A choice made while DatabaseAccess reports busy is dropped. This view model does not
        /// switch databases itself; it only raises DatabaseSelected. A non-null value must be a
        /// SearchTableLocationInformation, or the cast throws.
        /// </summary>
        private void DatabaseSelectionChanged(object value)
        {
            if (_databaseAccess.IsBusy)
            {
                return;
            }

            if (value != null)
            {
                var database = (SearchTableLocationInformation)value;
                InvokeDatabaseSelected(database);
            }
        }

        /// <summary>
        /// The summary is rebuilt before ResetSearch, because ResetFilters reloads every group from
        /// it. HideEmptyFilters runs afterwards, so the visibilities match the new region.
        /// </summary>
        private void RegionSelectionChanged(object value)
        {
            if (value is not null)
            {
                // An item whose ToString returns null leaves an empty name. That name matches no
                // region, so the options come out empty.
                _selectedRegion = value.ToString() ?? string.Empty;

                // Saved at once, so LoadLastRegion can restore it when the view model is next
                // built. Saving the placeholder makes that restore decline.
                Settings.Default.LastRegion = _selectedRegion;
                Settings.Default.Save();

                // Choosing the placeholder goes back to the summary of all articles.
                if (_selectedRegion.Equals(Regions[0]))
                {
                    _searchPossibilities = _pip.GetProductInformation(_databaseAccess.Articles);
                }
                else
                {
                    var region = _databaseAccess.Regions.FirstOrDefault(r => r.Name.Equals(SelectedRegion));
                    _searchPossibilities = _pip.GetProductInformation(region?.UsedInArticles ?? []);
                }

                ResetSearch();
                HideEmptyFilters();
            }
        }

        /// <summary>
        /// The multi-select handlers expect the control's selected items as an IList&lt;object&gt;
        /// of strings. A null parameter keeps the previous choice and runs no search. Any other
        /// list type, or a non-string item, makes the cast throw.
        /// </summary>
        private void Group1SelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            // Replaces the stored list instead of editing it. A SearchCriteria built earlier keeps
            // the list it was given.
            _selectedGroup1Elements = ((IList<object>)values).Cast<string>().ToList();
            UpdateGroup1FilterHeader();
            Search();
        }

        private void Group2SelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedGroup2Elements = ((IList<object>)values).Cast<string>().ToList();
            UpdateGroup2FilterHeader();
            Search();
        }

        private void ProductTypeSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            // Product type and application choices are kept apart but counted together in the
            // application area header.
            _selectedProductTypes = ((IList<object>)values).Cast<string>().ToList();
            UpdateApplicationAreaFilterHeader();
            Search();
        }

        private void ApplicationSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedApplications = ((IList<object>)values).Cast<string>().ToList();
            UpdateApplicationAreaFilterHeader();
            Search();
        }

        private void MountingTypeSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedMountingTypes = ((IList<object>)values).Cast<string>().ToList();
            UpdateMountingFilterHeader();
            Search();
        }

        private void LampTypeSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedLampTypes = ((IList<object>)values).Cast<string>().ToList();
            UpdateLampTypeFilterHeader();
            Search();
        }

        private void SocketSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedSockets = ((IList<object>)values).Cast<string>().ToList();
            UpdateSocketFilterHeader();
            Search();
        }

        /// <summary>
        /// Unlike the multi-select handlers, a null value keeps the previous colour but still
        /// rebuilds the header and searches.
        /// </summary>
        private void LightColourSelectionChanged(object value)
        {
            if (value is not null)
            {
                _selectedLightColour = value.ToString() ?? string.Empty;
            }

            UpdateLightColourFilterHeader();
            Search();
        }

        private void LightDistributionSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedLightDistributions = ((IList<object>)values).Cast<string>().ToList();
            UpdateLightDistributionFilterHeader();
            Search();
        }

        private void LightDistributionTypeSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedLightDistributionTypes = ((IList<object>)values).Cast<string>().ToList();
            UpdateLightDistributionFilterHeader();
            Search();
        }

        private void ShapeSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedShapes = ((IList<object>)values).Cast<string>().ToList();
            UpdateCaseFilterHeader();
            Search();
        }

        /// <summary>
        /// IK and IP follow the light colour pattern. A null value keeps the old string, and the
        /// safety header and search still run.
        /// </summary>
        private void IkSelectionChanged(object value)
        {
            if (value is not null)
            {
                _selectedIk = value.ToString() ?? string.Empty;
            }

            UpdateSafetyFilterHeader();
            Search();
        }

        private void IpSelectionChanged(object value)
        {
            if (value is not null)
            {
                _selectedIp = value.ToString() ?? string.Empty;
            }

            UpdateSafetyFilterHeader();
            Search();
        }

        private void LabelSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedLabels = ((IList<object>)values).Cast<string>().ToList();
            UpdateSafetyFilterHeader();
            Search();
        }

        /// <summary>
        /// Selected texts are matched against the values of the current summary dictionary and kept
        /// with their keys. Texts that are not in the summary are dropped. For example, if two
        /// properties share one text, choosing that text selects both and the header counts 2.
        /// </summary>
        private void EmergencyLightingSelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            var selectedEmergencyLighting = ((IList<object>)values).Cast<string>().ToList();
            _selectedEmergencyLighting = _searchPossibilities.EmergencyLighting
                .Where(e => selectedEmergencyLighting.Contains(e.Value))
                .ToDictionary(x => x.Key, y => y.Value);

            UpdateEmergencyFilterHeader();
            Search();
        }

        private void EmergencyPowerSupplySelectionChanged(object values)
        {
            if (values == null)
            {
                return;
            }

            _selectedEmergencyPowerSupplies = ((IList<object>)values).Cast<string>().ToList();
            UpdateEmergencyFilterHeader();
            Search();
        }

        /// <summary>
        /// Shared by the three power slider commands.
        /// </summary>
        private void UpdatePowerFilterHeaderAndSearch()
        {
            UpdatePowerFilterHeader();
            Search();
        }

        /// <summary>
        /// Shared by the total and lamp flux slider commands.
        /// </summary>
        private void LuminousFluxSelectionChanged()
        {
            UpdateLuminousFluxFilterHeader();
            Search();
        }

        /// <summary>
        /// Shared by the colour temperature and CRI commands, both of which belong to the light
        /// colour header.
        /// </summary>
        private void ColourTemperatureSelectionChanged()
        {
            UpdateLightColourFilterHeader();
            Search();
        }

        /// <summary>
        /// Announces the value, recounts the mounting header, then filters. Search is skipped while
        /// _initializing is set, as it is during ResetFilters.
        /// </summary>
        private void InstallationDimensionsValueChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
            UpdateMountingFilterHeader();
            Search();
        }

        private void DimensionsValueChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
            UpdateCaseFilterHeader();
            Search();
        }

        /// <summary>
        /// Falls back to the literal "Group1" when no display name is configured. HideEmptyFilters
        /// hides the group in that case anyway.
        /// </summary>
        private void UpdateGroup1FilterHeader() 
        {
            var displayName = string.IsNullOrWhiteSpace(_config.Group1DisplayName) ? "Group1" : _config.Group1DisplayName;
            HeaderGroup1 = GetHeaderWithCount(displayName, _selectedGroup1Elements.Count);
        }

        private void UpdateGroup2FilterHeader()
        {
            var displayName = string.IsNullOrWhiteSpace(_config.Group2DisplayName) ? "Group2" : _config.Group2DisplayName;
            HeaderGroup2 = GetHeaderWithCount(displayName, _selectedGroup2Elements.Count);
        }

        private void UpdateApplicationAreaFilterHeader()
        {
            // For example, two product types and one application give a count of 3.
            var selectedFilterCount = _selectedProductTypes.Count + _selectedApplications.Count;
            HeaderApplicationArea = GetHeaderWithCount(Translations.ApplicationArea, selectedFilterCount);
        }

        /// <summary>
        /// Counts each selected mounting type, plus one per installation dimension with a bound
        /// above 0. A null bound compares as false. For example, two types with a length min of 100
        /// and a width max of 50 give a count of 4.
        /// </summary>
        private void UpdateMountingFilterHeader()
        {
            var selectedFilterCount = _selectedMountingTypes.Count;

            if (_selectedInstallationLengthMin > 0 || _selectedInstallationLengthMax > 0)
            {
                selectedFilterCount++;
            }
            if (_selectedInstallationWidthMin > 0 || _selectedInstallationWidthMax > 0)
            {
                selectedFilterCount++;
            }
            if (_selectedInstallationDepthMin > 0 || _selectedInstallationDepthMax > 0)
            {
                selectedFilterCount++;
            }

            HeaderMounting = GetHeaderWithCount(Translations.Mounting, selectedFilterCount);
        }

        private void UpdateLampTypeFilterHeader()
        {
            var selectedFilterCount = _selectedLampTypes.Count;
            HeaderLampType = GetHeaderWithCount(Translations.LightSource, selectedFilterCount);
        }

        private void UpdateSocketFilterHeader()
        {
            var selectedFilterCount = _selectedSockets.Count;
            HeaderSocket = GetHeaderWithCount(Translations.Socket, selectedFilterCount);
        }

        /// <summary>
        /// A range counts once when either thumb has moved inward from its limit. For example, with
        /// limits 0 to 200, thumbs at 10 to 200 count 1, and narrowing both total power and
        /// efficacy counts 2.
        /// </summary>
        private void UpdatePowerFilterHeader()
        {
            var selectedFilterCount = 0;

            if (_lowerValueTotalPower > ValueMinTotalPower || _upperValueTotalPower < ValueMaxTotalPower)
            {
                selectedFilterCount++;
            }

            if (_lowerValueLampPower > ValueMinLampPower || _upperValueLampPower < ValueMaxLampPower)
            {
                selectedFilterCount++;
            }

            if (_lowerValueEfficacy > ValueMinEfficacy || _upperValueEfficacy < ValueMaxEfficacy)
            {
                selectedFilterCount++;
            }

            HeaderPower = GetHeaderWithCount(Translations.Power, selectedFilterCount);
        }

        /// <summary>
        /// Same rule as the power header, for total and lamp flux.
        /// </summary>
        private void UpdateLuminousFluxFilterHeader()
        {
            var selectedFilterCount = 0;

            if (_lowerValueTotalFlux > ValueMinTotalFlux || _upperValueTotalFlux < ValueMaxTotalFlux)
            {
                selectedFilterCount++;
            }

            if (_lowerValueLampFlux > ValueMinLampFlux || _upperValueLampFlux < ValueMaxLampFlux)
            {
                selectedFilterCount++;
            }

            HeaderFlux = GetHeaderWithCount(Translations.LuminousFlux, selectedFilterCount);
        }

        /// <summary>
        /// Counts up to three: a colour other than blank or "-", a narrowed temperature range, and
        /// a CRI above 0.
        /// </summary>
        private void UpdateLightColourFilterHeader()
        {
            var selectedFilterCount = 0;

            if (!string.IsNullOrWhiteSpace(_selectedLightColour) && _selectedLightColour != "-")
            {
                selectedFilterCount++;
            }

            if (_lowerValueColourTemperature > ValueMinColourTemperature || _upperValueColourTemperature < ValueMaxColourTemperature)
            {
                selectedFilterCount++;
            }

            if (_valueCri > 0)
            {
                selectedFilterCount++;
            }

            HeaderLightColour = GetHeaderWithCount(Translations.LightColour, selectedFilterCount);
        }

        private void UpdateLightDistributionFilterHeader()
        {
            var selectedFilterCount = _selectedLightDistributions.Count + _selectedLightDistributionTypes.Count;
            HeaderLightDistribution = GetHeaderWithCount(Translations.LightDistribution, selectedFilterCount);
        }

        /// <summary>
        /// Counts the selected shapes, plus one per dimension with a bound above 0, as the mounting
        /// header does.
        /// </summary>
        private void UpdateCaseFilterHeader()
        {
            var selectedFilterCount = _selectedShapes.Count;

            if (_selectedLengthMin > 0 || _selectedLengthMax > 0) 
            {
                selectedFilterCount++;
            }
            if (_selectedWidthMin > 0 || _selectedWidthMax > 0)
            {
                selectedFilterCount++;
            }
            if (_selectedHeightMin > 0 || _selectedHeightMax > 0)
            {
                selectedFilterCount++;
            }

            HeaderShapeAndDimensions = GetHeaderWithCount(Translations.ShapeAndDimensions, selectedFilterCount);
        }

        /// <summary>
        /// Each selected label counts once. IK and IP each count once unless blank or "-".
        /// </summary>
        private void UpdateSafetyFilterHeader()
        {
            var selectedFilterCount = _selectedLabels.Count;

            if (!string.IsNullOrWhiteSpace(_selectedIk) && _selectedIk != "-")
            {
                selectedFilterCount++;
            }
            if (!string.IsNullOrWhiteSpace(_selectedIp) && _selectedIp != "-")
            {
                selectedFilterCount++;
            }

            HeaderSafety = GetHeaderWithCount(Translations.Safety, selectedFilterCount);
        }

        /// <summary>
        /// Counts dictionary entries, so two properties selected through one shared text add 2.
        /// </summary>
        private void UpdateEmergencyFilterHeader()
        {
            var selectedFilterCount = _selectedEmergencyLighting.Count + _selectedEmergencyPowerSupplies.Count;
            HeaderEmergency = GetHeaderWithCount(Translations.EmergencyLighting, selectedFilterCount);
        }

        /// <summary>
        /// A name with count 0 stays as it is. Count 3 gives the name followed by a space and
        /// "(3)".
        /// </summary>
        private static string GetHeaderWithCount(string displayName, int count)
        {
            return count > 0 ? $"{displayName} ({count})" : displayName;
        }

        /// <summary>
        /// Receives every article list to display, from Search, ResetSearch and the deferred
        /// startup load. With no handler attached, nothing happens.
        /// </summary>
        public event Action<List<Article>>? ShowResult;

        private void InvokeShowResult(List<Article> result)
        {
            ShowResult?.Invoke(result);
        }

        /// <summary>
        /// Raised only by ResetSearch, after the unfiltered region list has been shown.
        /// </summary>
        public event Action? ResetArticleSearch;

        private void InvokeResetArticleSearch()
        {
            ResetArticleSearch?.Invoke();
        }

        /// <summary>
        /// Raised when another search table is picked. The switch itself is left to the handler.
        /// </summary>
        public event Action<SearchTableLocationInformation>? DatabaseSelected;

        private void InvokeDatabaseSelected(SearchTableLocationInformation database)
        {
            DatabaseSelected?.Invoke(database);
        }
    }
}
