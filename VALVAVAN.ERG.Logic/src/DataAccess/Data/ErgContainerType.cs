/*
 * Pairs a container type id with its name; identity rests on the id alone, so two instances with
 * equal ids but different names are equal and share one hash code, the id itself.
 */
namespace VALVAVAN.ERG.Logic.DataAccess.Data
{
    public class ErgContainerType
    {
        public int ContainerTypeId { get; set; }

        public string ContainerTypeName { get; set; }

        public ErgContainerType()
        {
        }

        public ErgContainerType(int containerTypeId, string containerTypeName)
        {
            ContainerTypeId = containerTypeId;
            ContainerTypeName = containerTypeName;
        }

        public override int GetHashCode()
        {
            return ContainerTypeId;
        }

        public override bool Equals(object obj)
        {
            return obj != null && obj is ErgContainerType && ((ErgContainerType)obj).ContainerTypeId == ContainerTypeId;
        }
    }
}
