using System;
using System.Linq;
using Xamarin.Essentials;

namespace BRATEDOR.BELRAVEL.Common.Client.Settings
{
    /** <summary>
     *  Provides a 'ReadOnly' version (Extra instance!!!) of <see cref="DeliveryUnitList"/> propertie.
     *  </summary> */
    public class DeliveryUnitListValues
    {
        /// <summary>
        /// Copies the values once, so later changes to the settings are not seen here, except
        /// IsFiltered, which always reads and writes through.
        /// </summary>
        public DeliveryUnitListValues( DeliveryUnitList settings )
        {
            OriginalSettings = settings;
            Type             = settings.Type;
            MinActionState   = settings.MinActionState;
            MaxActionState   = settings.MaxActionState;
            // Keeps the array from this single read, so this snapshot does not change when the
            // preference is later rewritten.
            StateList        = settings.StateList;
        }

        private DeliveryUnitList OriginalSettings { get; }
        public DeliveryUnitList.FilterType Type { get; }

        // Since "IsFiltered" is not a complex type its readonly property does not give additional value (Only ensures that this class will never write to DeliveryUnitList).
        public bool IsFiltered
        {
            get             => OriginalSettings.IsFiltered;
            set             => OriginalSettings.IsFiltered = value;
        }
        public ushort      MinActionState { get; }
        public ushort      MaxActionState { get; }
        public ushort[]    StateList      { get; }
    }

    /** <summary>
     *  Provides settings for delivery unit list (paging) for different views based on one base key.
     *  
     *  <para>This class keeps the values in Xamarin.Essentials.Preferences</para>
     *  </summary> */
    public class DeliveryUnitList
    {
        /// <summary>
        /// Every key is the base key plus a fixed suffix, so two instances sharing a base key read
        /// and write the same stored values.
        /// </summary>
        public DeliveryUnitList( String baseSettingskey, FilterType defaultType, UInt16 defaultMinActionState, UInt16 defaultMaxActionState, UInt16[] defaultStateList )
        {
            _keyType           = $"{baseSettingskey}Type";
            _keyIsFiltered     = $"{baseSettingskey}IsFiltered";
            _key_MinActionState = $"{baseSettingskey}MinActionState";
            _key_MaxActionState = $"{baseSettingskey}MaxActionState";
            _key_StateList      = $"{baseSettingskey}StateList";

            _defaultType           = defaultType;
            _defaultMinActionState = defaultMinActionState;
            _defaultMaxActionState = defaultMaxActionState;
            // The default list is kept in stored form so StateList parses stored and default
            // values the same way.
            _defaultStateList      = string.Join( ",", defaultStateList );
        }

        private readonly String           _keyType;
        private readonly String           _keyIsFiltered;
        private readonly String           _key_MinActionState;
        private readonly String           _key_MaxActionState;
        private readonly String           _key_StateList;
        private readonly FilterType       _defaultType;
        private readonly UInt16           _defaultMinActionState;
        private readonly UInt16           _defaultMaxActionState;
        private readonly String           _defaultStateList;

        public enum FilterType
        {
            /// <summary>
            /// Order by delivery date.
            /// </summary>
            DeliveryDate,

            /// <summary>
            /// Order by state. Only list delivery units with state within the range following range.
            /// </summary>
            ByState
        }

        public FilterType Type 
        {
            // An unset or unparseable stored string falls back to the constructor default, so a
            // renamed enum member silently reverts to that default.
            get => System.Enum.TryParse( Preferences.Get( _keyType, (String)null ), out FilterType parsed ) ? parsed : _defaultType;
            set => Preferences.Set( _keyType, $"{value}" );
        }
        public Boolean IsFiltered
        {
            // Defaults to true when nothing is stored yet; there is no per-instance default.
            get => Preferences.Get( _keyIsFiltered, true );
            set => Preferences.Set( _keyIsFiltered, value );
        }

        /// <summary>
        /// Minimum delivery unit state accessable in list (when filter type is ByState).
        /// </summary>
        public UInt16   MinActionState 
        {
            // Stored as Int32 because Preferences has no UInt16 overload; the cast back truncates
            // any out-of-range stored number.
            get => (UInt16)Preferences.Get( _key_MinActionState, (Int32)_defaultMinActionState );
            set => Preferences.Set( _key_MinActionState, (Int32)value );
        }

        /// <summary>
        /// Maximum delivery unit state accessable in list (when filter type is ByState).
        /// </summary>
        public UInt16   MaxActionState
        {
            get => (UInt16)Preferences.Get( _key_MaxActionState, (Int32)_defaultMaxActionState );
            set => Preferences.Set( _key_MaxActionState, (Int32)value );
        }

        /// <summary>
        /// States should be shown in the paging. The list is based on <see cref="MinActionState"/> and <see cref="MaxActionState"/>.
        /// </summary>
        public UInt16[] StateList 
        {
            // Entries that fail to parse, parse as 0, or repeat are dropped, so "350,,abc,0,350"
            // reads back as { 350 }; the result may be empty.
            get => Preferences.Get( _key_StateList, _defaultStateList ).Split( new[] { ',' }, StringSplitOptions.RemoveEmptyEntries ).Select( v => UInt16.TryParse( v, out UInt16 x ) ? x : (UInt16)0 ).Where( v => v > 0 ).Distinct().ToArray();
            // Stored as one comma-joined string because Preferences holds no arrays; the setter
            // writes values unfiltered, so a later get can return fewer items.
            set => Preferences.Set( _key_StateList, String.Join( ",", value ) );
        }
    }

    public static class BELRAVELSettings
    {
        public static DeliveryUnitList DUListForCheck { get; } 
            = new DeliveryUnitList( "belravel_DUListForCheck_", DeliveryUnitList.FilterType.ByState, 0, 4, new UInt16[] { 350, 410, 450, 500, 600, 700 } );
        
        public static DeliveryUnitList DUListForTransport { get; } 
            = new DeliveryUnitList( "belravel_DUListForTransport_", DeliveryUnitList.FilterType.ByState, 0, 4, new UInt16[] { 310, 320, 350, 410, 450, 500, 600, 700 } );
    }
}
