using System;
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    /// <summary>
    /// VALVAVAN-109.
    /// A wrapper around the material that would be affected
    /// by protective distance information because some materials
    /// are worst case materials and therefore sometimes don't point to a material.
    /// </summary>
    public class ProtectiveDistanceMaterial
    {
        #region Fields
        
        private ErgMaterial mMaterial;

        #endregion
        
        #region Constructors
        
        public ProtectiveDistanceMaterial()
        {
        }

        
        public ProtectiveDistanceMaterial(ErgMaterial material)
        {
            this.mMaterial = material;
        }

        #endregion

        #region Properties
        
        public string Name
        {
            get
            {
                // A worst-case wrapper has no material, so Name reports null instead of throwing.
                if(this.mMaterial == null)
                {
                    return null;
                }
                return this.mMaterial.Name;
            }
        }

        public int UnNumber
        {
            get
            {
                // Zero stands for "no material" here, which a caller cannot tell apart from a
                // material whose UnNumber is zero.
                if(this.mMaterial == null)
                {
                    return 0;
                }
                return this.mMaterial.UnNumber;
            }
        }
        
        /// <summary>
        /// Derived from whether a material is present; the setter discards its value so assignment
        /// cannot change it.
        /// </summary>
        public bool IsWorstCase
        {
            get
            {
                return this.mMaterial == null;
            }
            set
            {
                //Nothing
            }
        }
        
        public ErgMaterial Material
        {
            get
            {
                return mMaterial;
            }
            set
            {
                this.mMaterial = value;
            }
        }
        
        #endregion

        #region Functions
        
        /// <summary>
        /// Two wrappers are equal when both are worst case, or when both materials share a
        /// MaterialId; GetHashCode is not overridden to match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !this.GetType().Equals(obj.GetType()))
            {
                return false;
            }
            ProtectiveDistanceMaterial objdist = (ProtectiveDistanceMaterial)obj;
            //if one is null and not the other return not equal
            if((objdist.Material == null || this.Material == null) && (objdist.Material != null || this.Material != null))
            {
                return false;
            }
            //if both have a material, check to make sure they are equal
            //but if they are both null, we know that they are worst case and they are equal
            return (objdist.Material == null || this.Material.MaterialId == objdist.Material.MaterialId);
        }

        #endregion
    }
}
