namespace MelraDex.Core.Data.Entities
{
    /// <summary>
    /// A location as four 32-bit country masks; content whose masks share a bit with it is shown there.
    /// </summary>
    public class GeoLocation
    {
        public static readonly GeoLocation World = new GeoLocation(-1, -1, -1, -1, 0);

        public GeoLocation(int flag1, int flag2, int flag3, int flag4, int regionId)
        {
            Flag1 = flag1;
            Flag2 = flag2;
            Flag3 = flag3;
            Flag4 = flag4;
            RegionId = regionId;
        }

        public int Flag1 { get; }
        public int Flag2 { get; }
        public int Flag3 { get; }
        public int Flag4 { get; }
        public int RegionId { get; }
    }
}
