/*
 * Joins material and reference mediation with calls to run searches, show materials, guide pages
 * and reference documents, and a printing switch.
 */
using System.Collections.Generic;

using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.ReferenceEngine.DataAccess.Data;

namespace VALVAVAN.ERG.Logic.Interfacing
{
    public interface ErgMediator : MaterialMediator, ReferenceEngine.ReferenceMediator
    {
        void DoSearch(SearchBy searchByType);
        void DoTextSearch(SearchBy searchByType, string searchText);
        /// <summary>
        /// Same signature as in MaterialMediator, so one implementing method serves both.
        /// </summary>
        void ShowMaterial(ErgMaterial material);
        void ShowGuidePage(ErgGuidePage page);
        void ShowGuidePages(ErgGuidePage[] pages);
        void ShowReference();
        void ShowReference(string fileName, ReferenceTopicType topicType);


        bool EnablePrinting { get; set; }
        List<ErgMaterial> MaterialHistory { get; }

    }
}
