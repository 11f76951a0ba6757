/*
 * Keeps a list of images of one ErgImage.ErgImageType, optionally restricted to those with search
 * values, fetched through ErgImage.FindImages. Changing either filter sets mDirty, and Images
 * queries again whenever mDirty is set, so the list follows the current filters.
 */
using System.Collections.Generic;


namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgImagesList
    {
        public ErgImagesList()
        { }

        public ErgImagesList(ErgImage.ErgImageType type)
        {
            this.ErgImageType = type;
        }

        /// <summary>
        /// Starts true, so the first read of Images runs a query even if no filter has been set.
        /// </summary>
        private bool mDirty = true;

        private bool mRestrictToSearchValues = false;
        public bool RestrictToSearchValues
        {
            get
            { return mRestrictToSearchValues; }
            set
            {
                mRestrictToSearchValues = value;
                mDirty = true;
            }
        }

        private ErgImage.ErgImageType mErgImageType;
        public ErgImage.ErgImageType ErgImageType
        {
            get
            { return mErgImageType; }
            set
            {
                mErgImageType = value;
                mDirty = true;
            }
        }

        private List<ErgImage> mErgImageList;

        public List<ErgImage> Images
        {
            get
            {
                if (mDirty)
                {
                    mErgImageList = ErgImage.FindImages(this.ErgImageType, mRestrictToSearchValues);
                }
                return mErgImageList;
            }
        }
    }
}
