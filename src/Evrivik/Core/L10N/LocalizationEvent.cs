/*
 * One localization event, LanguageChanged.
 */
namespace Evrivik.Core.L10N
{
		public enum LocalizationEvent
		{
				LanguageChanged
		}
}
