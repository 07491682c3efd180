namespace Copper.Module.ViewManagerSystem
{
    /// <summary>
    /// Called by a view when its transition has finished.
    /// </summary>
    public delegate void ViewTransitionComplete();
}
