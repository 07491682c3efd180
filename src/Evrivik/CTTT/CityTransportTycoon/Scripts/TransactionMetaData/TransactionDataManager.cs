/*
 * Declares a Unity component with only an empty parameterless constructor; it holds no state and
 * defines no behaviour of its own.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.TransactionMetaData
{
    using UnityEngine;
    using Evrivik.Core.SaveSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.TransactionMetaData;

    public class TransactionDataManager : MonoBehaviour {

        public TransactionDataManager() {
        }
		
    }
}
