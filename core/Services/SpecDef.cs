namespace MelraDex.Core.Services
{
    /// <summary>
    /// Ids of the specification types that the code looks up by meaning.
    /// </summary>
    public enum SpecDef
    {
        SearchText = 9
    }
}
