/*
 * Opens the card upgrade view on its own. It first initializes the game databases, then passes the
 * view a CardData whose non-public instance fields are filled in by reflection, using their exact
 * field names.
 */
using System.Reflection;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tools.ViewLauncher
{
    public class CardUpgradeViewBootstrap : IViewBoostrap
    {

        public CardUpgradeViewBootstrap()
        {
        }
        public void OpenView()
        {
            BaseSingleton<GameDatabase>.Instance.InitializeDatabases();
            ViewManager.Instance.AddView(View.CardUpgradeView, CreateCardData());
        }

        private CardData CreateCardData()
        {
            CardData cardData = new CardData();
            // GetField returns null if a field is renamed or removed, and the following SetValue
            // then throws NullReferenceException; the compiler does not catch such renames.
            FieldInfo field = typeof(CardData).GetField("entityID", BindingFlags.NonPublic | BindingFlags.Instance);
            // Each value must match the field's type, or SetValue throws ArgumentException.
            field.SetValue(cardData, 2001);
            field = typeof(CardData).GetField("cardType", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(cardData, CardTypeEnum.Depot);
            field = typeof(CardData).GetField("nameLocKey", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(cardData, "Depot_Bus");
            field = typeof(CardData).GetField("graphic", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(cardData, "Depot_Bus");
            field = typeof(CardData).GetField("cardRarity", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(cardData, CardRarityEnum.Rare);
            field = typeof(CardData).GetField("placingCost", BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(cardData, 200);
            return cardData;
        }
    }
}
