namespace Zalnorel.Core
{
    /// <summary>
    /// Icon of a root item of the library
    /// </summary>
    public enum LibIconLabel
    {
        Client,
        Designer,
        Equipement,
        Amenagement,
        Landscape
    }
}
