/*
 * Exposes a lock flag that is set in the Inspector on an object that also has a Button; nothing
 * here changes the flag at run time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts
{
    [RequireComponent(typeof(Button))]
    public class LockableButton : MonoBehaviour, ILockableButton
    {
        [SerializeField]
        private bool isLocked;

        public bool IsLocked => isLocked;
    }
}
