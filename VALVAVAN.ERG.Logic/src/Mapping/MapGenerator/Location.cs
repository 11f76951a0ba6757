namespace MapGenerator
{
    /// <summary>
    /// A point on the map, in decimal degrees.
    /// </summary>
    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
