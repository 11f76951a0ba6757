namespace VALVAVAN.ERG.Logic.Util {
    using System;

    /// <summary>
    /// Holds the extensions for all the different enums.
    /// </summary>
    public static class EnumExtensions {
        /// <summary>
        /// Looking in the <see cref="EnumResource"/> for a converted enum string.
        /// The result will be on the form: &lt;className&gt;_&lt;enumValueName&gt;
        /// </summary>
        public static string ToLocalizedString(this Enum enumType) {
            // Key example: SpillSize.large gives "SpillSize_large". A missing resource entry
            // returns null rather than throwing.
            var key = $"{enumType.GetType().Name}_{enumType.ToString()}";
            return EnumResource.ResourceManager.GetString(key);
        }
    }
}
