namespace Copper.Module.ViewManagerSystem
{
    /// <summary>
    /// Ids of the views the view manager itself knows of.
    /// </summary>
    public enum ViewIDs
    {
        Animation
    }
}
