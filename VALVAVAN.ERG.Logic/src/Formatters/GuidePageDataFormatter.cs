using VALVAVAN.ERG.Logic.DataAccess;

namespace VALVAVAN.ERG.Logic.Formatters
{
    /// <summary>
    /// Builds the guide page distance sentence from already formatted distance labels.
    /// </summary>
    public class GuidePageDataFormatter
    {
        /// <summary>
        /// The isolation-only sentence when there is no protective action label, otherwise the
        /// isolation and evacuation sentence ending downwind or in all directions. Uses the
        /// culture last set on <see cref="Resource"/>.
        /// </summary>
        public static string FormatGuideDistanceLabel(string isolationLabel, string protectiveActionLabel, bool isDownwind)
        {
            if (protectiveActionLabel == null)
            {
                return string.Format(Resource.GuidePageDistanceSentenceIsolationOnly, isolationLabel);
            }
            return string.Format(Resource.GuidePageDistanceSentenceIsolationAndEvacuation, isolationLabel, protectiveActionLabel,
                isDownwind ? Resource.GuidePageDistanceSuffixDownwind : Resource.GuidePageDistanceSuffixAllDirections);
        }
    }
}
