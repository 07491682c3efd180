using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
	/// <summary>
	/// Each subclass passes its InputModeId to the constructor. The field is readonly, so a mode's
	/// ID never changes after construction. EnterMode may be called without data.
	/// </summary>
	public abstract class BaseInputMode
	{
		private readonly InputModeId modeId;
		
		/// <summary>
		/// The Game Property that States Which Control Schema we Use
		/// </summary>
		public InputModeId ID => this.modeId;
		
		/// <summary>
		/// When a Mode is entered we need to handle any necessary exiting/changing/instantiating of variables.
		/// </summary>
		public abstract void EnterMode(object data = null);
		/// <summary>
		/// When we change a mode we need to make sure to cleanup and perform anything that the mode needs to do before
		/// it closes.
		/// </summary>
		public abstract void ExitMode();

		/// <summary>
		/// Constructor for the Mode.
		/// </summary>
		/// <param name="modeId">ID of the Mode</param>
		protected BaseInputMode(InputModeId modeId)
		{
			this.modeId = modeId;
		}
	}
}
