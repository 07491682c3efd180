/*
 * Names events for a tutorial element being registered or unregistered.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
		public enum TutorialEventEnum
		{
				TutorialElementRegistered,
				TutorialElementUnregistered
		}
}
