/*
 * A callback with no arguments that ViewManager runs when a view's removal finishes.
 */
namespace Copper.Module.ViewManagerSystem
{
    public delegate void ViewTransitionComplete();
}
