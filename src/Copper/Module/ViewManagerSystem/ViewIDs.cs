namespace Copper.Module.ViewManagerSystem
{
    public enum ViewIDs
    {
        Animation
    }
}
