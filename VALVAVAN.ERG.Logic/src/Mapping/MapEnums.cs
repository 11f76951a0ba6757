/*
 * Nested enum naming the map display types. Serialised, each value appears as its lowercase member
 * name.
 */
using System.Device.Location;
using System.Xml.Serialization;
using VALVAVAN.ERG.Logic.DataAccess.Data;
using VALVAVAN.ERG.Logic.Formatters;

namespace VALVAVAN.ERG.Logic.Mapping
{
    public class MapEnums
    {
        public enum MapType
        {
            normal,
            satellite,
            hybrid,
        }
    }
}
