namespace TellaLio
{
    /// <summary>
    /// The FAM and ROX Ct values of a sample or control on one mix, as rated by processPlates.
    /// </summary>
    public class Sample
    {
        public float fam;
        public float rox;
    }
}
