/*
 * An enum with one view, CardUpgrade, and an interface with a single OpenView method.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tools.ViewLauncher
{
	public enum BootstrapViews
	{
		CardUpgrade
	}

	public interface IViewBoostrap
	{
		void OpenView();
	}
}
