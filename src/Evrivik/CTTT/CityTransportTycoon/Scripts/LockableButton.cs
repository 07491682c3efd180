using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts
{
    /// <summary>
    /// Marks a button as locked: its action is refused and it clicks with the error sound.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LockableButton : MonoBehaviour, ILockableButton
    {
        [SerializeField]
        private bool isLocked;

        public bool IsLocked => isLocked;
    }
}
