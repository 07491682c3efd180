/*
 * Shows the resource transactions recorded for transport lines as editor gizmos. Each entry
 * becomes a colored line from its producer sector's panel centre to its consumer's, with the
 * amount at the midpoint and labelled spheres at both ends. Either every depot in the city or only
 * the selected one is drawn. Serialized toggles filter entries by category (workers, shoppers,
 * tourists, goods), and the color and filter methods use the same category tests.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines.Debug
{
    public class TransportLineResolutionDebug : MonoBehaviour
    {
        [SerializeField]
        private bool enableWorkers;
        [SerializeField]
        private bool enableShoppers;
        [SerializeField]
        private bool enableTourists;
        [SerializeField]
        private bool enableGoods;
        [SerializeField]
        private bool showAllTransportLines;

        /// <summary>
        /// Runs at play start and overwrites whatever the inspector held, so every category starts
        /// visible and only the selected depot is drawn.
        /// </summary>
        public void Awake()
        {
            enableWorkers    = true;
            enableShoppers   = true; 
            enableTourists   = true; 
            enableGoods      = true;
            showAllTransportLines = false;
        }

        public void OnDrawGizmos()
        {
            if (!CityManager.GameLoadedAndInitialized || City.Instance.TileCollection == null)
                return;
            if (showAllTransportLines)
            {
                var depots = City.Instance.EntityCollection.Depots;
                foreach (var depot in depots)
                {
                    DrawGizmosForTransportLine(depot);
                }
            }
            else
            {
                var selectedEntity = City.Instance.SelectionManager.SelectedEntity;
                // Unity objects compare equal to null after being destroyed, so this rejects a
                // selected depot that no longer exists.
                if (selectedEntity is Depot depot && depot != null)
                {
                    DrawGizmosForTransportLine(depot);
                }
            }
        }

        private void DrawGizmosForTransportLine(Depot depot)
        {
            DebugSystem.DrawLabel(depot.transform.position, $"Load: {depot.TransportLine.CurrentLoad} / {depot.TransportLine.MaxCapacity}", Color.yellow);
            var entries = TransportLineResolutionSystem.GetTransactionHistory(depot.TransportLine);
            
            foreach (var entry in entries)
            {
                // A disabled category is skipped before any drawing, so it leaves no line, label
                // or sphere.
                if (!IsEnabled(entry.ResourceType))
                    continue;
                
                var color = GetColorForGoods(entry.ResourceType);
                DebugSystem.DrawLine
                (
                    entry.SectorProducer.PanelCenterPoint,
                    entry.SectorConsumer.PanelCenterPoint,
                    color
                );
                // The amount label sits halfway between the two sector centres; for centres
                // (0,0,0) and (20,0,10) it lands at (10,0,5).
                var posLabel = (entry.SectorProducer.PanelCenterPoint + entry.SectorConsumer.PanelCenterPoint) / 2;
                DebugSystem.DrawLabel(posLabel, entry.Amount.ToString(), color);
                DebugSystem.DrawSphere(entry.SectorProducer.PanelCenterPoint, 10, color);
                DebugSystem.DrawLabel(entry.SectorProducer.PanelCenterPoint, $"Producer", color);
                DebugSystem.DrawSphere(entry.SectorConsumer.PanelCenterPoint, 10, color);
                DebugSystem.DrawLabel(entry.SectorConsumer.PanelCenterPoint, $"Consumer", color);
   
            }
            
        }
        
        /// <summary>
        /// The three passenger-like categories are tested by exact value before the broader IsGoods
        /// test, and any type matching none of them is hidden.
        /// </summary>
        public bool IsEnabled(ResourceTypeEnum goods)
         {
             if (goods == ResourceTypeEnum.Shoppers)
                 return enableShoppers;
             if (goods == ResourceTypeEnum.Workers)
                 return enableWorkers;
             if (goods == ResourceTypeEnum.Tourists)
                 return enableTourists;
             if (goods.IsGoods())
                 return enableGoods;
             return false;
         }
         
         /// <summary>
         /// Uses the same test order as IsEnabled; a type matching none of the categories gets
         /// white, though IsEnabled already hides such entries.
         /// </summary>
         public Color GetColorForGoods(ResourceTypeEnum goods)
         {
             if (goods == ResourceTypeEnum.Shoppers)
                 return Color.yellow;
             if (goods == ResourceTypeEnum.Workers)
                 return Color.red;
             if (goods == ResourceTypeEnum.Tourists)
                 return Color.green;
             if (goods.IsGoods())
                 return Color.cyan;
             return Color.white;
         }
    }
}
