/*
 * Names the save data categories, from missions and wallet to world entities and infrastructure.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum SaveType
    {
        Missions,
        PackInventory,
        Player,
        Sectors,
        TransactionsMetaData,
        Wallet,
        WorldEntities,
        WorldInfrastructure
    }
}
