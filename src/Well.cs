namespace TellaLio
{
    /// <summary>
    /// One well of the readings file. content is "source" or "source,mix"; fam and rox are the
    /// Ct values, 0 when not determined.
    /// </summary>
    public class Well
    {
        public string content = "";
        public float fam;
        public float rox;
    }
}
